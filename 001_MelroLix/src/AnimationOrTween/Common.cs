/*
 * Shared enums for tween and animation playback: the UI event that triggers it, the play
 * direction, and whether the target is disabled after, or enabled before, playing.
 */
using UnityEngine;

namespace AnimationOrTween {
	#region Enums
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// The non-zero values carry the same signs as Direction.Forward and Direction.Reverse.
	/// </summary>
	public enum DisableCondition
	{
		DisableAfterForward = 1,
		DoNotDisable = 0,
		DisableAfterReverse = -1,
	}
	/// <summary>
	/// 如果GO在禁用时，该枚举支持Tween使GO激活
	/// </summary>
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
    /// <summary>
    /// Tween类型,便与查找Tween控件 
    /// </summary>
    public enum TweenTypeEnum 
    {
        /// <summary>
        /// 平化Tween
        /// </summary>
        Position =0,
        /// <summary>
        /// 角度Tween
        /// </summary>
        Rotation =1,
        /// <summary>
        /// 缩放Tween
        /// </summary>
        Scale =2,
    }
	#endregion
}
