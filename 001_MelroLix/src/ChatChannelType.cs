public enum ChatChannelType
{
    RecentContacts  = -1, //最近的

	/// <summary>
	/// Sentinel far outside every real channel number, meaning no default channel is set.
	/// </summary>
	DEFAULT = -9999,      //用此值表示没defalt

	World    = 0,         //世界频道

    Team     = 1,         //队伍频道
    Invite   = 2,         //邀请消息频道
    Family   = 3,         //家族频道

	Private  = 4,         //私聊
    XiaoLaBa = 5,         //小喇叭

    Normal   = 6,         //聊天界面显示
    System   = 7,         //系统信息

	CurrentScene  = 8,    //当前场景
    LaBa          = 9,    //界面显示拉霸


	Complex = 100,
	Once = -100          //画面显示只出现一秒
}
