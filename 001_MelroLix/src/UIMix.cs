/*
 * Lays out a marked-up string as rows of child NGUI labels and atlas sprites under this object.
 * The text passes through four stages that call one another. SetInfoByFont splits it on {Font…}
 * tags, SetInfoByMessage on {Mg:…}…{Mg} blocks that carry click handlers, SetInfoByTexture on
 * {Texture…} tags, and SetInfoByWraped cuts plain text into label pieces at newlines and at
 * lineWidth. The stages share rowIndex and columnIndex by ref and fill widgetInfos and
 * rowColumnInfo. UpdateInfo then runs CheckObj to create, reuse or destroy child widgets, then
 * CalculatePrintedSize, then UpdatePosition. Update rebuilds whenever hasChanged sees a setting
 * differ from its pre* snapshot, and the number-counting helpers animate a value by rewriting text
 * as one texture tag per digit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

[ExecuteInEditMode]
public class UIMix : MonoBehaviour 
{
    /// <summary>
    /// One layout entry. rowIndex and columnIndex are its slot in widgetInfos, and widget is the
    /// child that CheckObj creates or reuses for it. size feeds the row's lineHeight, the sprite
    /// widths in GetPreWidth and the vertical offset in UpdatePosition. messageList becomes
    /// UIButtonMessage components on the child.
    /// </summary>
    public class WidgetInfo 
	{
        public WidgetType type;
        public int rowIndex;
        public int columnIndex;
        public UIWidget widget;
        public Vector3 size;
        public Color color;
        /// <summary>
        /// SetWidgetBaseInfo replaces this list with the one passed in, which is null for text
        /// outside any {Mg} block, so readers check for null.
        /// </summary>
        public List<Message> messageList = new List<Message>();
    }

    /// <summary>
    /// Text entry. text already starts with the colour tags still open at its position (from
    /// GetColorTagByIndex). lineWith is the width measured while wrapping, and GetPreWidth sums it
    /// to find how full a row is.
    /// </summary>
    public class LabelInfo : WidgetInfo 
	{
        public Font font;

        public string text;

        public float lineWith;

        public Material material;
    }

    /// <summary>
    /// Sprite entry. spriteName is the part after the last '/' of the tag path, and the animation
    /// fields come from the optional ",fps,prefix" tail of the tag parameters.
    /// </summary>
    public class SpriteInfo : WidgetInfo
	{
        public UIAtlas atlas;

        public string spriteName;

        public bool animation;

        public int animationFps;

        public string animationPrefix;
    }

    /// <summary>
    /// Per-row summary rebuilt on every layout. columnCount is set from the last column written,
    /// and CheckObj deletes entries at or past it. lineHeight is the tallest entry, and minWidth is
    /// the widest single entry.
    /// </summary>
    public class LineInfo 
	{
        public int columnCount;

        public float lineHeight;

        public float minWidth;
    }

    /// <summary>
    /// One click handler parsed from an {Mg:…} field list such as "OnClick,Open,3": trigger name,
    /// function name, then any parameters.
    /// </summary>
    public class Message
	{
        public UIButtonMessage.Trigger trigger;

        public string functionName;

        public List<string> parameters;
    }


    //设置获取图集委托 
    public delegate UIAtlas CustomGetAtlas(string atlasPathName);
    /// <summary>
    /// Optional loaders used by GetFontAsset and GetAtlasAsset for names found in tags. A null
    /// delegate or a null result falls back to defaultFont or defaultAtlas.
    /// </summary>
    public delegate Font CustomGetFont(string fontPathName);

    /// <summary>
    /// UpdateInfo clears and destroys every child while this is null, so it must be set before any
    /// layout happens.
    /// </summary>
    public Font defaultFont;
    public UIAtlas defaultAtlas;

    //合成后缓存在单例中  
    public UIMix instance;

    /// <summary>
    /// Called with the text after the colon of a {Font…} tag; an empty name skips the call and uses
    /// defaultFont.
    /// </summary>
    public CustomGetFont customGetFont;
    public CustomGetAtlas customGetAtlas;

    /// <summary>文本显示历史聊天记录的样式，显示多行</summary>
    public bool isHistoryChat;

    /// <summary>显示的文字的行宽限制</summary>
    public int lineWidth;

    /// <summary>排版文字时，显示的文字之间的横向间距</summary>
    public int spacX;

    /// <summary>排版文字时，显示的文字之间的纵向间距</summary>
    public int spacY;

    /// <summary>显示密文</summary>
    [SerializeField][HideInInspector]
    private bool mPassword;

    /// <summary>
    /// Used as the size of font segments without an explicit (w,h), for character width
    /// measurement, for every label's fontSize and for fallback sprite sizes.
    /// </summary>
    public int FontSize = 16;

    public UILabel.TypingCustom typingCustom;

    /// <summary>Effect applied to the text.</summary>
    public UILabel.Effect effectStyle;

    /// <summary>
    /// Copied onto every child widget in CheckObj and again by UpdateDepth.
    /// </summary>
    public int depth;

    public bool isChatWindow;

    /// <summary>
    /// When set, entries shorter than their row are moved down half the difference instead of the
    /// full difference.
    /// </summary>
    public bool centerAlign;

    /// <summary>
    /// Target of the UIButtonMessage components added for {Mg} handlers; when null they target this
    /// object.
    /// </summary>
    public GameObject massageTarget;

    /// <summary>
    /// Assigned to every label entry and from there to each label's material.
    /// </summary>
    public Material material;

    /// <summary>当前文本显示内容 </summary>
    [SerializeField][HideInInspector]
    private string mText = string.Empty;

    /// <summary>是否允许文本自动换行，自定义的列宽依然有效</summary>
    public bool multiLine = true;

    /// <summary>Whether custom new line is allowed (when \n is used).</summary>
    [SerializeField][HideInInspector]
    private bool mCustomNewLine = true;

    /// <summary>Whether to support encoding.</summary>
    [SerializeField][HideInInspector]
    private bool mSupportEncoding = true;

    /// <summary>Color used by the effect.</summary>
    public Color effectColor = Color.black;

    /// <summary>Text color.</summary>
    public Color color = Color.white;

    /// <summary>The pivot point used to anchor the content.</summary>
    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;

    /// <summary>
    /// A Center value is turned into Left on each child in CheckObj, so children never keep a
    /// Center pivot.
    /// </summary>
    public UIWidget.Pivot childObjPivot = UIWidget.Pivot.Center;

    /// <summary>控件大小受文字影响</summary>
    public Vector2 widthAndHeight = new Vector2();

    /// <summary>获取命令符合的图集精灵的在编辑器下原大小，如果不是编辑器状态使用该精灵在图集中默认大小</summary>
    public bool trueTextureSize = true;

    /// <summary>使用图集精灵时，不使用控制颜色</summary>
    public bool dontChangedTextureColor = true;

    /// <summary>是否使用图片原大小</summary>
    public bool isShowActualSize = true;

    /// <summary>
    /// Snapshots of the settings as they were at the last layout. hasChanged compares against them,
    /// and setting hasChanged to false rewrites them.
    /// </summary>
    private string preText = string.Empty;
    private Font preDefaultFont;
    private UIAtlas preDefaultAtlas;
    private int preLineWidth;
    private int preSpaceX;
    private int preSpaceY;
    private bool prePassword;
    private bool preCustomNewLine = true;
    private bool preSupportEncoding = true;
    private bool preMultiLine = true;
    private UILabel.TypingCustom preTypingCustom;
    private UILabel.Effect preEffectStyle;
    private Color preEffectColor = Color.black;
    private int preDepth;
    private Color preColor = Color.white;
    private UIWidget.Pivot prePivot = UIWidget.Pivot.Center;
    private bool preTrueTextureSize = true;
    private bool preCenterAlign;
    private bool preDontChangedTextureColor = true;
    /// <summary>
    /// Static flag, tag and layer are not part of hasChanged. Update compares these separately and
    /// pushes changes to the children without a relayout.
    /// </summary>
    private bool preIsStatic;
    private string preTag;
    private int preLayer;
    private Vector3 preScale = Vector3.one;

    private UIPanel mPanel;

    //文字排版信息表，第一维代表文本分段，第二维表示该分段的内容，文本和图片
    public List<List<WidgetInfo>> widgetInfos = new List<List<WidgetInfo>>();

    /// <summary>
    /// One LineInfo per laid-out row, cleared at the start of every UpdateInfo and rebuilt by
    /// SetWidgetBaseInfo. CheckObj treats rows and columns beyond it as stale.
    /// </summary>
    public List<LineInfo> rowColumnInfo = new List<LineInfo>();

    /// <summary>
    /// Forces a relayout on the next Update even when no tracked setting differs; Start and the
    /// flag setters raise it.
    /// </summary>
    private bool mChanged = true;

    public int visibleFlag = -1;

    /// <summary>
    /// Size of the laid-out content divided by the transform's scale, computed in
    /// CalculatePrintedSize.
    /// </summary>
    private Vector2 mRelativeSize = Vector2.one;

    public bool showSrcPath;
    public bool packaging;

    public string defaultFontSrcPath = string.Empty;
    public List<string> fontSrcPathList = new List<string>();

    public string defaultAtlasSrcPath = string.Empty;
    public List<string> atlasSrcPathList = new List<string>();

    //数值最终目标值 
    private int targetValue;

    //当前数值 
    private int nowValue;

    //数值变化计算的增量值 
    private int addValue;

    //数值变化总时间 
    private float nowTime;

    //数值变化结束执行委托 
    public SetMixStrByTimeDelegate SetMixStrByTimeOver;

    /// <summary>
    /// oldPower is the start of the current power animation and currPower the value shown now. An
    /// oldPower of zero makes SetCombatPowerStr show the next value directly.
    /// </summary>
    private long oldPower = 0;
    private long currPower = 0;

    // 因为 StrCombat 采用异步加载，所以保存一下每次新战力文本，如果还没成功显示新的战力，则将重新设置提示，否则当前显示的值一直是 0
    private long newZhanli = 0;
    /// <summary>
    /// Step added per SetCombatPower tick, with sign; see SetCombatPowerStr for how it is sized.
    /// </summary>
    private long changeCount = 1;

    ///<summary>当前mixstring的内容 </summary>
    public string text {
        get
        {
            return mText;
        }
        set
        {
            // Only a real change triggers work. Glyphs of defaultFont are requested at FontSize so
            // GetCharWidth can measure them, and the layout is rebuilt at once rather than on the
            // next Update.
            if (mText != value)
            {
                mText = value;
                if (!string.IsNullOrEmpty(mText))
                {
                    defaultFont.RequestCharactersInTexture(mText, FontSize);
                }
                UpdateInfo();
            }
        }
    }

    /// <summary>Text's alpha.</summary>
    public float alpha { get { return color.a; } set { color.a = value; } }

    /// <summary>
    /// Offset of the pivot as a fraction of the size, x leftward and y downward. Center gives
    /// (-0.5, 0.5), TopRight gives (-1, 0) and BottomLeft gives (0, 1).
    /// </summary>
    public Vector2 pivotOffset
    {
        get
        {
            Vector2 offset = Vector2.zero;

            if (pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Bottom)
            {
                offset.x = -0.5f;
            }
            else if (pivot == UIWidget.Pivot.TopRight || pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.BottomRight)
            {
                offset.x = -1f;
            }

            if (pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Right)
            {
                offset.y = 0.5f;
            }
            else if (pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.BottomRight)
            {
                offset.y = 1f;
            }
            return offset;
        }
    }

    public UIMix getInstance()
    {
        return instance;
    }

    /// <summary>显示密文</summary>
    public bool password
    {
        get
        {
            return mPassword;
        }
        set
        {
            // A change marks the layout dirty.
            if (mPassword != value)
            {
                mPassword = value;
                // Password and encoding exclude each other; masking turns off tag parsing so tags
                // are masked rather than interpreted, and unmasking turns it back on.
                mSupportEncoding = !value;
                mChanged = true;
            }
        }
    }

    /// <summary>Whether the label supports custom new line characters.</summary>
    public bool customNewLine
    {
        get
        {
            return mCustomNewLine;
        }
        set
        {
            if (mCustomNewLine != value)
            {
                mCustomNewLine = value;
                mChanged = true;
            }
        }
    }

    /// <summary>Whether the label supports encoding.</summary>
    public bool supportEncoding
    {
        get
        {
            return mSupportEncoding;
        }
        set
        {
            // Turning encoding either on or off also clears password.
            if (mSupportEncoding != value)
            {
                mSupportEncoding = value;
                mPassword = false;
                mChanged = true;
            }
        }
    }

    /// <summary>Whether the text has changed</summary>
    public bool hasChanged 
    {
        get
        {
            // True when a rebuild is due: mChanged is raised, or any tracked setting differs from
            // the snapshot taken at the last layout. Scale, tag, layer and static flag are handled
            // separately in Update.
            return mChanged ||
                preText != text ||
                preDefaultFont != defaultFont ||
                preDefaultAtlas != defaultAtlas ||
                preLineWidth != lineWidth ||
                preSpaceX != spacX ||
                preSpaceY != spacY ||
                prePassword != password ||
                preCustomNewLine != customNewLine ||
                preSupportEncoding != supportEncoding ||
                preMultiLine != multiLine ||
                preTypingCustom != typingCustom ||
                preEffectStyle != effectStyle ||
                preEffectColor != effectColor ||

                preDepth != depth ||
                preColor != color ||
                prePivot != pivot ||
                preTrueTextureSize != trueTextureSize ||
                preCenterAlign != centerAlign ||
                preDontChangedTextureColor != dontChangedTextureColor;
        }
        // Setting false both lowers mChanged and takes a new snapshot; UpdateInfo does this first,
        // so edits made during the layout itself count as already seen.
        set 
        {
            mChanged = value;
            if (!value) 
			{
                preText = text;
                preDefaultFont = defaultFont;
                preDefaultAtlas = defaultAtlas;
                preLineWidth = lineWidth;
                preSpaceX = spacX;
                preSpaceY = spacY;
                prePassword = password;
                preCustomNewLine = customNewLine;
                preSupportEncoding = supportEncoding;
                preMultiLine = multiLine;
                preTypingCustom = typingCustom;
                preEffectStyle = effectStyle;
                preEffectColor = effectColor;

                preDepth = depth;
                preColor = color;
                prePivot = pivot;
                preTrueTextureSize = trueTextureSize;
                preCenterAlign = centerAlign;
                preDontChangedTextureColor = dontChangedTextureColor;
            }
        }
    }

    public Vector2 pixelSize
    {
        get
        {
            // Undoes the division by scale in CalculatePrintedSize. A row 100 wide with spacX 2 at
            // scale 2 is stored as 51 and reported here as 102.
            return new Vector2(relativeSize.x * transform.localScale.x, relativeSize.y * transform.localScale.y);
        }
    }

    /// <summary>Actual printed dimensions of the text (in local coordinates).</summary>
    public Vector2 relativeSize
    {
        get { return mRelativeSize; }
    }

    /// <summary>
    /// For a single row, measures the real child widgets: label pixel widths, sprite widths and
    /// spacX between neighbours, capped by pixelSize.x. Labels 40 and 30 wide with spacX 2 give 72.
    /// With several rows, pixelSize is returned unchanged.
    /// </summary>
    public Vector2 showPixelSize
    {
        get 
        {
            Vector2 printSize = pixelSize;
            float width = 0;
            if (widgetInfos.Count == 1) 
			{
                for (int i = 0; i < widgetInfos[0].Count; i++) 
				{
                    UIWidget widget = widgetInfos[0][i].widget;
                    if (widget != null) 
					{
                        if (widget is UILabel)
						{
                            width += (widget as UILabel).pixelSize.x;
                        }
                        else if (widget is UISprite) 
						{
                            // Sprite width is the widget's width; CheckObj sets its scale to one.
                            width += widget.width;
                        }
                        if (i != widgetInfos[0].Count - 1) 
						{
                            width += spacX;
                        }
                    }
                }
                printSize.x = Mathf.Min(width, printSize.x);
            }
            return printSize;
        }
    }

    UIPanel panel {
        get {
            // UIPanel.Find runs once and the result is cached until it becomes null.
            if (mPanel == null) 
			{
                mPanel = UIPanel.Find(transform);
            }
            return mPanel;
        }
    }

    void Start()
    {
        // Takes the scale, static, tag and layer snapshots so Update only reacts to later changes,
        // and raises mChanged so the first Update lays out.
        instance = this;
        CheckSpacX();
        mChanged = true;
        preScale = transform.localScale;
        preIsStatic = gameObject.isStatic;
        preTag = gameObject.tag;
        preLayer = gameObject.layer;
    }


    void Update()
    {
        // A scale change only recomputes the printed size. Child positions are refreshed when
        // UpdateInfo next runs.
        if (preScale != transform.localScale)
        {
            preScale = transform.localScale;
            CalculatePrintedSize();
        }

        if (preIsStatic != gameObject.isStatic)
        {
            UpdateStatic();
        }

        if (preTag != gameObject.tag)
        {
            UpdateTag();
        }

        if (preLayer != gameObject.layer)
        {
            UpdateLayer();
        }

        if (hasChanged)
        {
            UpdateInfo();            
        }
    }

    //计算该控件的文本的实际大小 
    void CalculatePrintedSize() 
	{
        // Computes mRelativeSize from the layout data rather than the widgets. Width is the widest
        // row plus one spacX, height is the sum of line heights plus spacY between rows, both
        // divided by scale, and neither goes below 1. Rows with line heights 16 and 20 and spacY 4
        // at scale 1 give a height of 40. A positive lineWidth replaces the measured width.
        if (defaultFont == null)
        {
            mRelativeSize = Vector2.one;
            return;
        }

        float width = 1;
        float height = 1;

        float rowWidth = 0;
        float allHeight = 0;
        for (int i = 0; i < widgetInfos.Count; i++) 
		{
            // Passing the last column index makes GetPreWidth sum the whole row; an empty row
            // gives -1 and so a width of 0.
            rowWidth = GetPreWidth(i, widgetInfos[i].Count - 1) / transform.localScale.x;
            // Row width and spacing are divided by scale, as the height and lineWidth are; with
            // scale 1, a 100 wide row and spacX 2 gives 102.
            rowWidth += spacX / transform.localScale.x;
            if (rowWidth > width)
            {
                width = rowWidth;
            }

            // CheckObj has already removed rows past rowColumnInfo, so each remaining row has a
            // LineInfo here.
            float itemHeight = rowColumnInfo[i].lineHeight;
            if (i != widgetInfos.Count - 1) 
			{
                itemHeight += spacY;
            }
            allHeight += itemHeight / transform.localScale.y;
            if (allHeight > height) 
			{
                height = allHeight;
            }

        }
        if (lineWidth > 0) 
		{
            width = lineWidth / transform.localScale.x;
        }

        mRelativeSize = new Vector2(width, height);
    }

    ///<summary>根据当前文本刷新子d控件信息</summary>
    public void UpdateInfo() 
	{
        // Snapshots the settings first, then builds the layout data, syncs the children, sizes and
        // positions them. The steps must run in this order: CheckObj uses rowColumnInfo from the
        // build, and UpdatePosition needs both the widgets and mRelativeSize.
        hasChanged = false;
        if (defaultFont == null) 
		{
            // Without a default font, nothing can be measured, so all children are destroyed and
            // both lists emptied.
            Reset();
            return;
        }
        // When lineWidth is 0 or less, widgetInfos is kept. New entries overwrite old ones in
        // place and keep their widgets, and CheckObj drops whatever the new rowColumnInfo no
        // longer covers.
        rowColumnInfo.Clear();
        //行宽度不足以容纳单字时，清空，以免下次添加未自动清空，导致计算所占总体信息出问题 
        if (lineWidth > 0) 
		{
            // With wrapping on, GetPreWidth must see only entries from this pass, so the old ones
            // go. Their children then lose their references; CheckObj either finds them again by
            // name or destroys them.
            widgetInfos.Clear();
        }
        SetInfoByFont();
        //删除多余的控件对象
        CheckObj(); 
        CalculatePrintedSize();
       
        UpdatePosition();
    }

    void SetInfoByFont() 
	{
        if (string.IsNullOrEmpty(text)) 
		{
            return;
        }

        // Row and column cursors shared by reference through all four stages; each stage continues
        // where the previous one stopped.
        int rowIndex = 0;
        int columnIndex = 0;

        Font t_font = defaultFont;
        string s_text = text;
        Vector3 printedSize = new Vector3(FontSize, FontSize, 1);
        //输出所有内容为*
        if (password) 
		{
            // '.' does not match '\n', so newlines survive masking and still break rows.
            s_text = Regex.Replace(text, ".", "*", RegexOptions.IgnoreCase);
        }

        // Plain mode: the whole string goes straight to the wrapper with no tag parsing; password
        // mode always lands here because it turns encoding off.
        if (!supportEncoding) 
		{
            SetInfoByWraped(0, ref rowIndex, ref columnIndex, t_font, s_text, printedSize, null);
            return;
        }

        // Matches {Font<params>:<name>}, where params contain no colon or brace, e.g.
        // {Font(20,20):Name}. Matching runs on text, not on the masked copy.
        string patternStr = @"{Font([^:{}]*):([^{}]*)}";
        MatchCollection mc = Regex.Matches(text, patternStr, RegexOptions.IgnoreCase);
        if (mc.Count == 0) 
		{
            // No font tags: the whole string goes through the message stage with defaultFont at
            // FontSize.
            SetInfoByMessage(0, ref rowIndex, ref columnIndex, t_font, s_text, printedSize);
            return;
        }
        for (int i = 0; i < mc.Count; i++)
        {
            Match m = mc[i];
            // Text before the first tag uses defaultFont and FontSize.
            if (i == 0 && m.Index > 0) 
			{
                t_font = defaultFont;
                s_text = text.Substring(0, m.Index);
                printedSize = new Vector3(FontSize, FontSize, 1);
                SetInfoByMessage(0, ref rowIndex, ref columnIndex, t_font, s_text, printedSize); 

            }

                // Each segment runs from the end of this tag to the start of the next tag or the
                // end of text, and the tag itself is dropped. In "ab{Font:F}cd", "ab" uses the
                // default font and "cd" uses F with startIndex 10.
                int startIndex = m.Index + m.Value.Length;
                if(startIndex < text.Length)
                {
                    if (i < mc.Count - 1)
                    {
                        s_text = text.Substring(startIndex, mc[i + 1].Index - startIndex);
                    }
                    else
                    {
                        s_text = text.Substring(startIndex, text.Length - startIndex);
                    }
                    // Segments that are empty or hold only colour tags produce nothing.
                    if (IsValidText(s_text)){

                        // The name resolves through customGetFont and falls back to defaultFont.
                        t_font = GetFontAsset(m.Groups[2].Value);
                        if (m.Groups[1].Value.Length > 0)
                        {
                            // An optional (w,h) of one to five digits each sets the entry size
                            // used for line height and the too-wide check. Labels are still drawn
                            // and measured at FontSize.
                            patternStr = @"\(([0-9]{1,5}),([0-9]{1,5})\)";
                            MatchCollection mcIndex = Regex.Matches(m.Groups[1].Value, patternStr, RegexOptions.IgnoreCase);
                            if (mcIndex.Count > 0)
                            {
                                printedSize = new Vector3(float.Parse(mcIndex[0].Groups[1].Value), float.Parse(mcIndex[0].Groups[2].Value), printedSize.z);
                            }
                            else
                            {
                                printedSize = new Vector3(FontSize, FontSize, 1);
                            }
                        }
                        else
                        {
                            printedSize = new Vector3(FontSize, FontSize, 1);
                        }
                        SetInfoByMessage(startIndex, ref rowIndex, ref columnIndex, t_font, s_text, printedSize);
                    }
                }
            
            
        }

    }

    /// <summary>
    /// Finds {Mg:fields}content{Mg} blocks; content stops at the first following "{Mg" in any
    /// letter case. Text outside blocks goes on with no handlers, and each block's content goes on
    /// with the handlers parsed from its fields. startIndex is this string's offset in text, kept
    /// so colour lookups can index the full string.
    /// </summary>
    void SetInfoByMessage(int startIndex, ref int rowIndex, ref int columnIndex, Font font, string text, Vector3 fontSize)
    {
        if (!supportEncoding)
        {
            SetInfoByTexture(startIndex, ref rowIndex, ref columnIndex, font, text, fontSize, null);
            return;
        }
        string patternStr = @"{Mg:([^{}]*)}((.(?!{mg))*.){Mg}";
        MatchCollection mc = Regex.Matches(text, patternStr, RegexOptions.IgnoreCase);
        if (mc.Count == 0)
        {
            //没有图片信息
            SetInfoByTexture(startIndex, ref rowIndex, ref columnIndex, font, text, fontSize, null);
            return;
        }
        int lastIndex = 0;
        for (int i = 0; i < mc.Count; i++)
        {
            Match m = mc[i];
            //添加无效
            if (lastIndex < m.Index)
            {
                string surplusText = text.Substring(lastIndex, m.Index - lastIndex);
                SetInfoByTexture(startIndex + lastIndex, ref rowIndex, ref columnIndex, font, surplusText, fontSize, null);
                lastIndex = m.Index;
            }
            //替换图片
            if (lastIndex == m.Index)
            {
                List<Message> messageList = null;
                string messagesText = m.Groups[1].Value;
                if (!string.IsNullOrEmpty(messagesText))
                {
                    // Handlers are separated by '|' and their fields by ','. Fewer than two fields
                    // are ignored, and Enum.Parse throws on a name that is not a Trigger member.
                    // "OnClick,Open,3|OnPress,Hold" gives two handlers, the first with parameter
                    // "3".
                    string[] messageArr = messagesText.Split('|');
                    for (int j = 0; j < messageArr.Length; j++)
                    {
                        string message = messageArr[j];
                        string[] messageFields = message.Split(',');
                        if (messageFields.Length >= 2)
                        {
                            UIButtonMessage.Trigger trigger = (UIButtonMessage.Trigger)System.Enum.Parse(typeof(UIButtonMessage.Trigger), messageFields[0]);
                            if (messageList == null)
                            {
                                messageList = new List<Message>();
                            }
                            Message messageInfo = new Message();
                            messageInfo.trigger = trigger;
                            messageInfo.functionName = messageFields[1];
                            messageInfo.parameters = new List<string>();
                            for (int k = 2; k < messageFields.Length; k++)
                            {
                                messageInfo.parameters.Add(messageFields[k]);
                            }
                            messageList.Add(messageInfo);
                        }
                    }
                }

                // 5 is the length of "{Mg:" plus "}", giving the offset of the content inside the
                // full text for colour lookups.
                int spriteStartIndex = startIndex + lastIndex + m.Groups[1].Length + 5;
                string content = m.Groups[2].Value;
                // The same list is shared by every entry cut from this content, so all its pieces
                // respond to the same handlers.
                SetInfoByTexture(spriteStartIndex, ref rowIndex, ref columnIndex, font, content, fontSize, messageList);
                lastIndex += m.Value.Length;
            }
        }

        // Text after the last block carries no handlers.
        if (lastIndex < text.Length)
        {
            string surplusText = text.Substring(lastIndex, text.Length - lastIndex);
            SetInfoByTexture(startIndex + lastIndex, ref rowIndex, ref columnIndex, font, surplusText, fontSize, null);
        }
    }

    /// <summary>
    /// Finds {Texture&lt;params&gt;:&lt;atlas/sprite&gt;} tags and turns each into a sprite entry.
    /// Text between tags goes to the wrapper with the current handlers. overWidth is the row width
    /// already used, with -1 meaning not measured yet, and line is the width of sprites placed
    /// since that measurement.
    /// </summary>
    void SetInfoByTexture(int startIndex, ref int rowIndex, ref int columnIndex, Font font, string text, Vector3 fontSize, List<Message> messageList)
    {
        if (!supportEncoding)
        {
            SetInfoByWraped(startIndex, ref rowIndex, ref columnIndex, font, text, fontSize, messageList);
            return;
        }
        string patternStr = @"{Texture([^:{}]*):([^{}]*)}";
        MatchCollection mc = Regex.Matches(text, patternStr, RegexOptions.IgnoreCase);
        if (mc.Count == 0)
        {
            //没有图片信息
            SetInfoByWraped(startIndex, ref rowIndex, ref columnIndex, font, text, fontSize, messageList);
            return;
        }
        int lastIndex = 0;
        float overWidth = -1;
        float line = 0;
        for (int i = 0; i < mc.Count; i++)
        {
            Match m = mc[i];
            //添加无效
            if (lastIndex < m.Index)
            {
                string surplusText = text.Substring(lastIndex, m.Index - lastIndex);
                // The wrapper may have added width or rows, so the row width is measured again
                // before the next sprite.
                SetInfoByWraped(startIndex + lastIndex, ref rowIndex, ref columnIndex, font, surplusText, fontSize, messageList);
                lastIndex = m.Index;
                overWidth = -1;
                line = 0;
            }
            if (lastIndex == m.Index)
            {
                //图片参数
                patternStr = @"\(([0-9]{0,5}),([0-9]{0,5})(.*)\)";
                MatchCollection subMc = Regex.Matches(m.Groups[1].Value, patternStr, RegexOptions.IgnoreCase);
                Vector3 spriteSize = fontSize;
                // With trueTextureSize, the atlas size wins over any size in the tag; it still
                // becomes FontSize square when isShowActualSize is off or the sprite is missing.
                if (trueTextureSize)
                {
                    spriteSize = GetSpriteDefaultPrintSize(m.Groups[2].Value, fontSize);
                }
                else if (subMc.Count > 0)
                {
                    float tagWidth = 0;
                    if (subMc[0].Groups[1].Value.Length > 0)
                    {
                        tagWidth = float.Parse(subMc[0].Groups[1].Value);
                    }
                    float tagHeight = 0;
                    if (subMc[0].Groups[2].Value.Length > 0)
                    {
                        tagHeight = float.Parse(subMc[0].Groups[2].Value);
                    }
                    // A missing or zero dimension falls back to the atlas size, so "(,20)" behaves
                    // like no size at all.
                    if (tagWidth == 0 || tagHeight == 0)
                    {
                        spriteSize = GetSpriteDefaultPrintSize(m.Groups[2].Value, fontSize);
                    }
                    else
                    {
                        spriteSize = new Vector3(tagWidth, tagHeight, spriteSize.z);
                    }
                }

                // A sprite wider than lineWidth ends this call, so later tags and trailing text in
                // this string are not laid out.
                if (lineWidth != 0 && lineWidth < spriteSize.x) 
				{
                    //大于行最大长度，不显示图片
                    return;
                }

                //替换图片
                if (lineWidth > 0)
                {
                    if (overWidth < 0)
                    {
                        overWidth = GetPreWidth(rowIndex, columnIndex);
                    }
                    // Wraps only when the row already has width. With lineWidth 100, a row at 60
                    // and a 50-wide sprite, 110 exceeds 100, so the sprite starts column 0 of the
                    // next row.
                    if (overWidth > 0 && overWidth + spriteSize.x + line > lineWidth)
                    {
                        //换行
                        if (multiLine)
                        {
                            rowIndex++;
                            columnIndex = 0;
                            overWidth = -1;
                            line = 0;
                        }
                        else
                        {
                            // Without multiLine, an overflowing sprite ends this call.
                            return;
                        }
                    }
                    else
                    {
                        line += spriteSize.x;
                        line += spacX;
                    }
                }
                else
                {
                    line += spriteSize.x;
                    line += spacX;
                }
                //图集
                string atlasName;
                string spriteName;
                // The atlas comes from the path before the last '/', or defaultAtlas when there is
                // none or the loader fails.
                GetAtlasAndSprite(m.Groups[2].Value, out atlasName, out spriteName);
                UIAtlas atlas = GetAtlasAsset(atlasName);
                Color spriteColor = Color.white;
                if (!dontChangedTextureColor)
                {
                    // Takes the colour of the colour tag still open at the tag's position in the
                    // full text, with alpha from color; otherwise sprites stay white.
                    spriteColor = GetDefalutColorByIndex(startIndex + lastIndex);
                }

                //动画
                bool aniamtion = false;
                int animationFps = 30;
                string animationPrefix = string.Empty;
                // Animation needs ",fps,prefix" after the size with one to three fps digits:
                // "(32,32,12,run_)" gives a 32×32 sprite at 12 fps with prefix "run_".
                if (subMc.Count > 0)
                {
                    patternStr = @",([0-9]{1,3}),(.*)";
                    if (subMc[0].Groups[3].Value.Length > 0)
                    {
                        subMc = Regex.Matches(subMc[0].Groups[3].Value, patternStr, RegexOptions.IgnoreCase);
                        if (subMc.Count > 0)
                        {
                            aniamtion = true;
                            animationFps = int.Parse(subMc[0].Groups[1].Value);
                            animationPrefix = subMc[0].Groups[2].Value;
                        }
                    }
                }

                SetSpriteChildInfo(rowIndex, columnIndex, atlas, spriteName, spriteSize, spriteColor, aniamtion, animationFps, animationPrefix, messageList);
                lastIndex += m.Value.Length;
                columnIndex++;
            }
        }

        // Trailing text is laid out only when it has no "RGBA(" sequence in any letter case;
        // otherwise it is dropped.
        if (lastIndex < text.Length)
        {
            string end = text.Substring(lastIndex, text.Length - lastIndex);
            string rgbaPattern = @"RGBA\(([0-9]{0,5})";
            MatchCollection rgbaMatches = Regex.Matches(end, rgbaPattern, RegexOptions.IgnoreCase);
            if (rgbaMatches.Count == 0)
            {
                SetInfoByWraped(startIndex + lastIndex, ref rowIndex, ref columnIndex, font, end, fontSize, messageList);
            }
        }
    }

    ///<summary>
    ///换行
    ///替换颜色格式
    ///</summary>
    void SetInfoByWraped(int startIndex, ref int rowIndex, ref int columnIndex, Font font, string text, Vector3 fontSize, List<Message> messageList) 
	{
        //单个大于行长度,直接退出
        if (lineWidth != 0 && lineWidth < fontSize.x) 
		{
            return;
        }

        // Walks the characters and cuts label pieces. currIndex is where the current piece starts,
        // chatLine is its measured width, and overWidth is the row width before it (-1 until
        // measured). A piece is emitted at each newline, at each overflow and once at the end.
        int len = text.Length;
        string subStr = null;
        int currIndex = 0;
        float overWidth = -1;
        float chatLine = 0;
        int wordIndex = 0;
        while (wordIndex < len)
        {
            char ch = text[wordIndex];
            // With customNewLine, the two characters '\' and 'n' break the row; a real '\n' always
            // does.
            if (customNewLine && ch == '\\' && wordIndex < len - 1 && text[wordIndex + 1] == 'n')
            {
                subStr = text.Substring(currIndex, wordIndex - currIndex);
                subStr = GetColorTagByIndex(startIndex + currIndex) + subStr;
                SetLabelChildInfo(rowIndex, columnIndex, font, subStr, fontSize, color, messageList, chatLine, material);
                rowIndex++;
                columnIndex = 0;
                wordIndex += 2;
                currIndex = wordIndex;
                overWidth = -1;
                chatLine = 0;

                // Each break puts an empty label at column 0 of the new row so the row exists with
                // a line height. The next piece also goes to column 0 and overwrites it.
                SetLabelChildInfo(rowIndex, 0, font, string.Empty, fontSize, color, null, chatLine, material);
            }
            else if (ch == '\n')
            {
                subStr = text.Substring(currIndex, wordIndex - currIndex);
                subStr = GetColorTagByIndex(startIndex + currIndex) + subStr;
                SetLabelChildInfo(rowIndex, columnIndex, font, subStr, fontSize, color, messageList, chatLine, material);
                rowIndex++;
                columnIndex = 0;
                wordIndex++;
                currIndex = wordIndex;
                overWidth = -1;
                chatLine = 0;
                SetLabelChildInfo(rowIndex, 0, font, string.Empty, fontSize, color, null, chatLine, material);

            }
            else
            {
                // "[-]" and "[RRGGBB]" take no width and stay inside the piece, where the label
                // renders them as encoding.
                if (supportEncoding && ch == '[' && wordIndex + 2 < len)
                {
                    if (text[wordIndex + 1] == '-' && text[wordIndex + 2] == ']')
                    {
                        //表示取消前面颜色只用一次
                        wordIndex += 3;
                        continue;
                    }
                    else if (wordIndex + 7 < len)
                    {
                        if (text[wordIndex + 7] == ']')
                        {
                            subStr = text.Substring(wordIndex, 8);
                            if (IsColorStr(subStr))
                            {
                                wordIndex += 8;
                                continue;
                            }
                        }
                    }
                }

                if (lineWidth > 0)
                {
                    // Width is measured at FontSize, not at the segment's tag size.
                    float charWidth = GetCharWidth(ch, font, FontSize);
                    if (overWidth < 0)
                    {
                        overWidth = GetPreWidth(rowIndex, columnIndex);
                    }
                    //超出行长度
                    if (overWidth + chatLine + charWidth > lineWidth)
                    {
                        // Overflow happens before the current character. With lineWidth 100,
                        // nothing before, chatLine 90 and a 12-wide glyph, 102 exceeds 100, so the
                        // piece ends and that glyph is not consumed.
                        subStr = text.Substring(currIndex, wordIndex - currIndex);

                        if (isHistoryChat)
                        {
                            // In history chat mode the piece is the text seen so far on this row,
                            // as in the other modes.
                            subStr = text.Substring(currIndex, wordIndex - currIndex);
                        }

                        if (multiLine)
                        {
                            // A piece of only colour tags adds no entry, but the row still breaks.
                            if (IsValidText(subStr))
                            {
                                subStr = GetColorTagByIndex(startIndex + currIndex) + subStr;
                                SetLabelChildInfo(rowIndex, columnIndex, font, subStr, fontSize, color, messageList, chatLine, material);
                            }
                            
                            //换行
                            rowIndex++;
                            columnIndex = 0;
                            // The overflowing character begins the next piece; continue skips the
                            // index increment so it is measured again on the new row.
                            currIndex = wordIndex;
                            overWidth = -1;
                            chatLine = 0;
                            SetLabelChildInfo(rowIndex, 0, font, string.Empty, fontSize, color, null, chatLine, material);
                            continue;
                        }
                        else 
						{
                            if (IsValidText(subStr))
                            {
                                subStr = GetColorTagByIndex(startIndex + currIndex) + subStr;
                                // Without multiLine, the cut piece is recorded with lineWidth as
                                // its width and the rest of the string is dropped.
                                SetLabelChildInfo(rowIndex, columnIndex, font, subStr, fontSize, color, messageList, lineWidth, material);
                                columnIndex++;
                            }
                            return;
                        }
                    }
                    else 
					{
                        // Each accepted character adds its width plus spacX.
                        chatLine += charWidth;
                        chatLine += spacX;
                    }
                }
                wordIndex++;
            }
            
        }
        if (currIndex < len)
        {
            // The remainder becomes the last piece. columnIndex advances so the next stage appends
            // after it; without wrapping, chatLine stays 0.
            subStr = GetColorTagByIndex(startIndex + currIndex) + text.Substring(currIndex, len - currIndex);
            SetLabelChildInfo(rowIndex, columnIndex, font, subStr, fontSize, color, messageList, chatLine, material);
            columnIndex++;
        }
    }

    float GetCharWidth(char ch, Font font, int fontSize) 
	{
        if (font == null) 
		{
            return 0;
        }
        CharacterInfo info;
        // Glyph data depends on the text setter having requested defaultFont's characters at
        // FontSize.
        font.GetCharacterInfo(ch, out info, fontSize);
        return info.width;
    }

    /// <summary>
    /// True only for exactly eight characters: '[', six hex digits in either letter case, then ']'.
    /// "[ff8800]" passes and "[ff880g]" fails.
    /// </summary>
    public bool IsColorStr(string str) 
	{
        if (str.Length != 8) 
		{
            return false;
        }
        if (str[0] != '[' || str[7] != ']') 
		{
            return false;
        }
        for (int i = 1; i < 7; i++)
        {
            int c = str[i];
            if (c >= 48 && c <= 57) //0-9
            {
                continue;
            }
            if (c >= 65 && c <= 70) //A-F
            {
                continue;
            }
            if (c >= 97 && c <= 102) //a-f
            {
                continue;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Walks backward from the index through the full text. Each "[-]" cancels the nearest earlier
    /// colour tag, and the first tag not cancelled gives the colour with color's alpha. In
    /// "[ff0000]a[00ff00]b[-]c", 'c' gets red because the "[-]" cancels the green tag.
    /// </summary>
    Color GetDefalutColorByIndex(int lastIndex) 
	{
        if (!supportEncoding) 
		{
            return color;
        }
        int closed = 0;
        int index = lastIndex;
        while (index >= 0) 
		{
            char ch = text[index];
            if (ch == ']' && index - 2 >= 0)
            {
                if (text[index - 1] == '-' && text[index - 2] == '[')
                {
                    index = index - 3;
                    closed++;
                    continue;
                }
                else if (index - 7 >= 0 && text[index - 7] == '[')
                {
                    string subStr = text.Substring(index - 7, 8);
                    if (IsColorStr(subStr))
                    {
                        if (closed > 0)
                        {
                            closed--;
                        }
                        else
                        {
                            // ParseColor reads the six hex digits after the '['.
                            Color newColor = NGUIText.ParseColor(subStr, 1);
                            newColor.a = color.a;
                            return newColor;
                        }
                        index = index - 8;
                        continue;
                    }
                }
            }
            index--;
        }

        return color;
    }
    /// <summary>
    /// Builds the prefix of colour tags still open at an index, so a piece cut from the middle of
    /// coloured text keeps its colour. The forward pass counts in style the "[-]" closers after the
    /// index that no tag opened after it matches. The backward pass prepends, in text order, each
    /// earlier tag not cancelled by a later "[-]". A piece starting at 'c' in
    /// "[ff0000]ab[00ff00]cd" gets "[ff0000][00ff00]".
    /// </summary>
    string GetColorTagByIndex(int lastIndex) 
	{
        if (!supportEncoding) 
		{
            return string.Empty;
        }
        string colorTags = string.Empty;
        int style = 0;
        bool hasOpenColor = false;
        int len = text.Length;
        int index = lastIndex;
        while (index < len) 
		{
            if (text[index] == '[' && index + 2 < len) 
			{
                if (text[index + 1] == '-' && text[index + 2] == ']') 
				{
                    index = index + 3;
                    if (hasOpenColor) 
					{
                        hasOpenColor = false;
                    }
                    else 
					{
                        style++;
                    }
                    continue;
                }
                else if (index + 7 < len)
                {
                    if (text[index + 7] == ']')
                    {
                        string subStr = text.Substring(index, 8);
                        if (IsColorStr(subStr))
                        {
                            index += 8;
                            hasOpenColor = true;
                            continue;
                        }
                    }
                }
            }
            index++;
        }
        int currStyle = 0;
        int closed = 0;
        index = lastIndex;
        while (index >= 0) 
		{
            char ch = text[index];
            if (ch == ']' && index - 2 >= 0)
            {
                if (text[index - 1] == '-' && text[index - 2] == '[')
                {
                    index = index - 3;
                    closed++;
                    continue;
                }
                else if (index - 7 >= 0 && text[index - 7] == '[')
                {
                    string subStr = text.Substring(index - 7, 8);
                    if (IsColorStr(subStr))
                    {
                        if (closed > 0)
                        {
                            closed--;
                        }
                        else
                        {
                            colorTags = subStr + colorTags;
                            if (currStyle > style)
                            {
                                break;
                            }
                        }
                        index = index - 8;
                        continue;
                    }
                }
            }
            index--;
        }

        return colorTags;
    }

    bool IsValidText(string text) 
	{
        // Strips "[-]" and any '[' + six characters + ']', hex or not, and reports whether
        // anything is left. "[ff0000][-]" is empty and returns false, while "[abcdef]x" returns
        // true.
        text = text.Replace("[-]", string.Empty);
        text = Regex.Replace(text, "\\[.{6}\\]", string.Empty);
        return text.Length > 0;
    }

    //获取当前占用的行长度 
    float GetPreWidth(int rowIndex, int columnIndex) 
	{
        // Sums label lineWith and sprite size.x for columns 0 to columnIndex that exist in the
        // row, adding spacX only after columns below columnIndex-1. Widths 30, 20 and 10 with
        // spacX 2 and columnIndex 2 give 62. When any rows exist, rowIndex must be one of them.
        float width = 0f;
        if (widgetInfos.Count <= 0)
        {
            return 0;
        }
        if (widgetInfos[rowIndex].Count > 0)
        {
            for (int i = 0; i <= columnIndex; i++)
            {
                if (i < widgetInfos[rowIndex].Count)
                {
                    WidgetInfo info = widgetInfos[rowIndex][i];
                    if (info != null)
                    {
                        if (info is LabelInfo)
                        {
                            LabelInfo labelInfo = info as LabelInfo;
                            width += labelInfo.lineWith;
                        }
                        else if (info is SpriteInfo)
                        {
                            width += info.size.x;
                        }

                        if (i < columnIndex - 1)
                        {
                            width += spacX;
                        }
                    }
                }
            }
        }
        return width;
    }

    //替换信息保存 
    void SetWidgetBaseInfo(WidgetType type, int rowIndex, int columnIndex, Vector3 size, Color color, List<Message> messageList, float chatLine) 
	{
        // Fills the shared fields of an entry that the caller has already placed. Missing LineInfo
        // rows are created seeded with this size, columnCount is set to this column plus one, and
        // lineHeight and minWidth grow to fit. A (16,16) label then a (32,24) sprite in one row
        // give columnCount 2, lineHeight 24 and minWidth 32.
        WidgetInfo widgetInfo = widgetInfos[rowIndex][columnIndex];
        widgetInfo.type = type;
        widgetInfo.rowIndex = rowIndex;
        widgetInfo.columnIndex = columnIndex;
        widgetInfo.size = size;
        widgetInfo.color = color;
        widgetInfo.messageList = messageList;

        while (rowColumnInfo.Count <= rowIndex)
        {
            LineInfo lineInfo = new LineInfo();
            lineInfo.columnCount = 1;
            lineInfo.lineHeight = size.y;
            lineInfo.minWidth = size.x;
            rowColumnInfo.Add(lineInfo);
        }

        // The last column written sets the count, so stale entries from a previous layout past it
        // are removed by CheckObj.
        rowColumnInfo[rowIndex].columnCount = columnIndex + 1;

        if (size.y > rowColumnInfo[rowIndex].lineHeight)
        {
            rowColumnInfo[rowIndex].lineHeight = size.y;
        }

        if (size.x > rowColumnInfo[rowIndex].minWidth)
        {
            rowColumnInfo[rowIndex].minWidth = size.x;
        }
    }

    //{Font(1,1):FeiChangFangZhengHeiYSU}
    void SetLabelChildInfo(int rowIndex, int columnIndex, Font font, string text, Vector3 fontSize, Color color, List<Message> messageList, float chatLine, Material material) 
	{
        // Adds at most one row and one column per call, so callers advance rowIndex and
        // columnIndex by at most one beyond the current ends.
        if (widgetInfos.Count <= rowIndex)
        {
            widgetInfos.Add(new List<WidgetInfo>());
        }
        if (widgetInfos[rowIndex].Count <= columnIndex)
        {
            widgetInfos[rowIndex].Add(new LabelInfo());
        }
        LabelInfo labelInfo;
        WidgetInfo widgetInfo = widgetInfos[rowIndex][columnIndex];
        if (widgetInfo is LabelInfo)
        {
            labelInfo = widgetInfo as LabelInfo;
        }
        else
        {
            // An entry of the other type is replaced by a fresh one without a widget, so CheckObj
            // looks the child up by name and swaps its component type.
            widgetInfos[rowIndex].RemoveAt(columnIndex);
            widgetInfos[rowIndex].Insert(columnIndex, new LabelInfo());
            labelInfo = widgetInfos[rowIndex][columnIndex] as LabelInfo;
        }
        labelInfo.text = text;
        labelInfo.font = font;
        // The measured piece width, which GetPreWidth reads when filling the row.
        labelInfo.lineWith = chatLine;
        labelInfo.material = material;

        SetWidgetBaseInfo(WidgetType.UILabel, rowIndex, columnIndex, fontSize, color, messageList, chatLine);
    }

    void SetSpriteChildInfo(int rowIndex, int columnIndex, UIAtlas atlas, string spriteName, Vector3 spriteSize, Color color, bool aniamtion, int animationFps, string animationPrefix, List<Message> messageList) 
	{
        if (widgetInfos.Count <= rowIndex)
        {
            widgetInfos.Add(new List<WidgetInfo>());
        }
        if (widgetInfos[rowIndex].Count <= columnIndex)
        {
            // Same placement rules as SetLabelChildInfo; sprite width enters GetPreWidth through
            // size.x.
            widgetInfos[rowIndex].Add(new SpriteInfo());
        }
        SpriteInfo spriteInfo;
        WidgetInfo widgetInfo = widgetInfos[rowIndex][columnIndex];
        if (widgetInfo is SpriteInfo)
        {
            spriteInfo = widgetInfo as SpriteInfo;
        }
        else
        {
            widgetInfos[rowIndex].RemoveAt(columnIndex);
            widgetInfos[rowIndex].Insert(columnIndex, new SpriteInfo());
            spriteInfo = widgetInfos[rowIndex][columnIndex] as SpriteInfo;
        }

        spriteInfo.atlas = atlas;
        spriteInfo.spriteName = spriteName;
        spriteInfo.animation = aniamtion;
        spriteInfo.animationFps = animationFps;
        spriteInfo.animationPrefix = animationPrefix;

        SetWidgetBaseInfo(WidgetType.UISprite, rowIndex, columnIndex, spriteSize, color, messageList, 0);
    }

    /// <summary>
    /// The first pass brings each entry in line with a child widget. Entries in rows past
    /// rowColumnInfo or columns past columnCount are removed and their children destroyed. Missing
    /// widgets are found by name or created, and every property is pushed to the child. The second
    /// pass destroys children that no entry refers to.
    /// </summary>
    void CheckObj() 
	{
        //遍历排版信息中的无效数据，删除无效数据对应的NGUI控件对象 
        int i = 0;
        while (i < widgetInfos.Count) 
		{
            bool isDelRow = false;
            if (i >= rowColumnInfo.Count) 
			{
                isDelRow = true;
            } 
            int j = 0;
			while (j < widgetInfos[i].Count) 
			{
                bool isDel = false;
                if (!isDelRow && j >= rowColumnInfo[i].columnCount) 
				{
                    isDel = true;
                }

                WidgetInfo widgetInfo = widgetInfos[i][j];
                UIWidget widget = widgetInfo.widget;
                if (isDelRow || isDel)
                {
                    if (widget != null)
                    {
                        widget.cachedTransform.parent = null;
                        DestroyImmediate(widget.gameObject);
                    }
                    // j stays put after a removal because the next entry has shifted into this
                    // slot.
                    widgetInfos[i].RemoveAt(j);
                }
                else 
				{
                    if (widget == null)
                    {
                        bool isChangeWidget = false;
                        // Children are named "Child_<row>_<column>" so one whose reference was
                        // lost can be found and reused instead of duplicated.
                        string name = "Child_" + widgetInfo.rowIndex + "_" + widgetInfo.columnIndex;
                        Transform childTransform = transform.FindChild(name);
                        if (childTransform != null)
                        {
                            widget = childTransform.GetComponent<UIWidget>();
                            // Works because the WidgetType member names equal the NGUI component
                            // class names.
                            if (widget.GetType().Name != widgetInfo.type.ToString())
                            {
                                widget.cachedTransform.parent = null;
                                DestroyImmediate(widget.gameObject);
                                isChangeWidget = true;
                            }
                        }

                        if (widget == null || isChangeWidget)
                        {
                            if (widgetInfo.type.ToString() == "UILabel")
                            {
                                widget = NGUITools.AddWidget<UILabel>(gameObject);
                            }
                            else
                            {
                                widget = NGUITools.AddWidget<UISprite>(gameObject);
                            }

                            GameObject childObj = widget.gameObject;
                            childObj.name = name;
							// New children copy the static flag and tag from the last values
							// Update pushed.
							childObj.isStatic = preIsStatic;
							childObj.tag = preTag;
                        }
                        widgetInfos[i][j].widget = widget;
                    }
                    if (widgetInfo.type.ToString() == "UILabel")
                    {
                        LabelInfo labelInfo = widgetInfo as LabelInfo;
                        UILabel label = widget as UILabel;
                        label.ambigiousFont = labelInfo.font;
                        label.material = labelInfo.material;
                        label.text = labelInfo.text;

                        // In history chat mode, the label's current local x is subtracted from the
                        // stored lineWith, which GetPreWidth later reads, and the width is set
                        // from the result. With lineWith 200 and x 30, lineWith becomes 170 and
                        // width 140. The overflow method set here is then replaced by the
                        // ResizeFreely assignment that follows for every label.
                        if (isHistoryChat)
                        {
                            if (labelInfo.lineWith == 0)
                            {
                                label.overflowMethod = UILabel.Overflow.ResizeFreely;
                            }
                            else
                            {
                                labelInfo.lineWith -= label.transform.localPosition.x;
                                label.overflowMethod = UILabel.Overflow.ShrinkContent;
                            }
                            label.width = (int)(labelInfo.lineWith - label.transform.localPosition.x);
                        }

                        // Each label is a single line at FontSize, whatever size a font tag gave
                        // its entry.
                        label.maxLineCount = 0;
                        label.multiLine = false;
                        label.fontSize = FontSize;
                        label.overflowMethod = UILabel.Overflow.ResizeFreely;
                        label.supportEncoding = supportEncoding;
                        label.effectColor = effectColor;
                        label.effectStyle = effectStyle;

                    }
                    else
                    {
                        SpriteInfo spriteInfo = widgetInfo as SpriteInfo;
                        UISprite uiSprite = widget as UISprite;
						uiSprite.atlas = spriteInfo.atlas;
						uiSprite.spriteName = spriteInfo.spriteName;

						// With actual size on, the child takes the atlas sprite's pixel size
						// (FontSize square when there is no atlas or sprite data). Otherwise the
						// height is FontSize and the width keeps the entry's aspect ratio, so a
						// 32×16 entry with FontSize 20 becomes 40×20.
						if (isShowActualSize)
						{
							Vector2 spriteSize = GetSpriteDefaultSize(uiSprite.atlas, uiSprite.spriteName);
							uiSprite.width = (int)spriteSize.x;
							uiSprite.height = (int)spriteSize.y;
						}
						else
						{
							float aspectRatio = widgetInfo.size.x / widgetInfo.size.y;
							uiSprite.width = (int)(FontSize * aspectRatio);
							uiSprite.height = FontSize;
						}

                        if (spriteInfo.animation)
                        {
                            UISpriteAnimation spriteAnimation = uiSprite.GetComponent<UISpriteAnimation>();
                            if (spriteAnimation == null)
                            {
                                spriteAnimation = uiSprite.gameObject.AddComponent<UISpriteAnimation>();
                            }
                            spriteAnimation.framesPerSecond = spriteInfo.animationFps;
                            spriteAnimation.namePrefix = spriteInfo.animationPrefix;
                        }
                    }


                    // Depth, colour and pivot are reapplied on every pass, so edits made directly
                    // on a child are overwritten.
                    widget.depth = depth;
                    widget.color = widgetInfo.color;
                    widget.pivot = childObjPivot;

                    if (widget.pivot == UIWidget.Pivot.Center)
                    {
                        widget.pivot = UIWidget.Pivot.Left;
                        // Position is reset here; UpdatePosition sets the final position after
                        // CheckObj returns.
                        widget.transform.localPosition = Vector3.zero;
                    }

                    widget.transform.localRotation = Quaternion.identity;
                    // Children always use unit scale and no rotation; the parent's scale carries
                    // any scaling.
                    widget.transform.localScale = Vector3.one;

                    bool hasMessage = false;
                    if (widgetInfo.messageList != null && widgetInfo.messageList.Count > 0) {
                        hasMessage = true;
                    }
                    BoxCollider collider = widget.GetComponent<BoxCollider>();
                    UIButtonMessage[] messages = widget.GetComponents<UIButtonMessage>();
                    UIParameter[] uiparameters = widget.GetComponents<UIParameter>();

                    if (hasMessage)
                    {
                        if (collider == null)
                        {
                            NGUITools.AddWidgetCollider(widget.gameObject);
                        }

                        // The k-th handler reuses the k-th existing UIButtonMessage and
                        // UIParameter and adds components when there are fewer.
                        for (int k = 0; k < widgetInfo.messageList.Count; k++)
                        {
                            Message message = widgetInfo.messageList[k];
                            UIButtonMessage uiButtonMessage = null;
                            if (messages != null && k < messages.Length)
                            {
                                uiButtonMessage = messages[k];
                            }
                            if (uiButtonMessage == null)
                            {
                                uiButtonMessage = widget.gameObject.AddComponent<UIButtonMessage>();
                            }

                            if (massageTarget != null)
                            {
                                uiButtonMessage.target = massageTarget;
                            }
                            else
                            {
                                uiButtonMessage.target = gameObject;
                            }
                            uiButtonMessage.trigger = message.trigger;
                            uiButtonMessage.functionName = message.functionName;

                            UIParameter uiparameter = null;
                            if (uiparameters != null && k < uiparameters.Length)
                            {
                                uiparameter = uiparameters[k];
                            }
                            if (uiparameter == null)
                            {
                                uiparameter = widget.gameObject.AddComponent<UIParameter>();
                            }
                            uiparameter.functionName = message.functionName;
                            uiparameter.parameter = message.parameters;
                        }
                    }
                    else
                    {
                        // Without handlers, the message components are destroyed at the end of the
                        // frame and any collider stays.
                        foreach (UIButtonMessage buttonMessage in messages)
                        {
                            Destroy(buttonMessage);
                        }

                        foreach (UIParameter parameter in uiparameters)
                        {
                            Destroy(parameter);
                        }
                    }

                    j++;
                }
            }
            if (isDelRow)
            {
                // Removing the row keeps i in place so the following row is visited next.
                widgetInfos.RemoveAt(i);
            }
            else 
			{
                i++;
            }
        }

        //删除不属于控件对象的情况
        int childIndex = 0;
        // A second pass destroys any child that no layout entry refers to, including children
        // added by other code. Each child must have a UIWidget, or childWidget is null and this
        // throws.
        while (childIndex < transform.childCount)
        {
            UIWidget childWidget = transform.GetChild(childIndex).GetComponent<UIWidget>();
            bool isUsed = false;
            for (int j = 0; j < widgetInfos.Count; j++)
            {
                for (int k = 0; k < widgetInfos[j].Count; k++)
                {
                    if (widgetInfos[j][k].widget == childWidget)
                    {
                        isUsed = true;
                    }
                }
            }
            if (!isUsed)
            {
                childWidget.cachedTransform.parent = null;
                DestroyImmediate(childWidget.gameObject);
            }
            else
            {
                childIndex++;
            }
        }

    }

    //根据排版信息刷新坐标 
    private void UpdatePosition() 
	{
        // Finds the top-left start from the pivot and the scaled size, with y upward. Rows are
        // then stacked downward and widgets placed left to right, and widthAndHeight is rebuilt
        // from the real widget sizes. A Center pivot with a 100×40 size at scale 1 starts at (-50,
        // 20).
        Vector3 startV3 = Vector3.zero;
        float halfWidth = relativeSize.x * transform.localScale.x * 0.5f;
        float halfHeight = relativeSize.y * transform.localScale.y * 0.5f;
        switch (pivot) 
		{
            case UIWidget.Pivot.Bottom:
                startV3 += new Vector3(-halfWidth, 2 * halfHeight, 0);
                break;
            case UIWidget.Pivot.BottomLeft:
                startV3 += new Vector3(0, 2 * halfHeight, 0);
                break;
            case UIWidget.Pivot.BottomRight:
                startV3 += new Vector3(-2 * halfWidth, 2 * halfHeight, 0);
                break;
            case UIWidget.Pivot.Center:
                startV3 += new Vector3(-halfWidth, halfHeight, 0);
                break;
            case UIWidget.Pivot.Left:
                startV3 += new Vector3(0, halfHeight, 0);
                break;
            case UIWidget.Pivot.Right:
                startV3 += new Vector3(-2 * halfWidth, halfHeight, 0);
                break;
            case UIWidget.Pivot.Top:
                startV3 += new Vector3(-halfWidth, 0, 0);
                break;
            case UIWidget.Pivot.TopLeft:
                startV3 += new Vector3(0, 0, 0);
                break;
            case UIWidget.Pivot.TopRight:
                startV3 += new Vector3(-2 * halfWidth, 0, 0);
                break;
            default:
            {
                break;
            }
        }
        float posX = 0f;
        float posY = 0f;
        float offsetY = 0f;
        UIWidget prevRowWidget = null;
        widthAndHeight.x = 0;
        widthAndHeight.y = 0;
        int rowWidth = 0;
        int rowHeight = 0;
        for (int i = 0; i < widgetInfos.Count; i++) 
		{
            if (i == 0) 
			{
                posY = startV3.y;
            }
            else 
			{
                prevRowWidget = widgetInfos[i - 1][0].widget;
                // rowHeight still holds the previous row's tallest widget here, so each row starts
                // that height plus one unit below the previous row's first widget.
                posY = prevRowWidget.transform.localPosition.y - 1 - rowHeight;
            }
            // rowWidth and rowHeight are reset for each row and sum or take the most of all its
            // widgets.
            rowWidth = 0;
            rowHeight = 0;
            for (int j = 0; j < widgetInfos[i].Count; j++)
            {
                if (j == 0) 
				{
                    posX = startV3.x;
                }
                else 
				{
                    // x advances by the previous widget's width plus spacX. Every widget, the
                    // first included, is then placed spacX further right: with spacX 2 and start
                    // -50, a 30-wide first widget sits at -48 and the next at -16.
                    posX += widgetInfos[i][j - 1].widget.width + spacX;
                    
                    rowWidth += widgetInfos[i][j - 1].widget.width + spacX;

                    if (rowHeight < widgetInfos[i][j - 1].widget.height)
                    { rowHeight = widgetInfos[i][j - 1].widget.height; }
                }
                if (j == widgetInfos[i].Count - 1)
                {
                    rowWidth += widgetInfos[i][j].widget.width;

                    if (rowHeight < widgetInfos[i][j].widget.height)
                    { rowHeight = widgetInfos[i][j].widget.height; }
                }
                // Entries shorter than their row move down by the difference, so a 16-high entry
                // in a 24-high row drops 8, or 4 with centerAlign; rows after the first also drop
                // by spacY.
                offsetY = rowColumnInfo[i].lineHeight - widgetInfos[i][j].size.y;
                if (centerAlign)
                {
                    offsetY *= 0.5f;
                }
                if (i > 0)
				{
                    offsetY += spacY;
                }
                UIWidget widget = widgetInfos[i][j].widget;
                widget.transform.localPosition = new Vector3(posX + spacX, posY - offsetY, startV3.z);
            }

            // Width is the widest row and height the sum of row heights plus spacY between rows.
            widthAndHeight.x = rowWidth > widthAndHeight.x ? rowWidth : widthAndHeight.x;
            widthAndHeight.y += rowHeight;
            if (i != widgetInfos.Count - 1)
            {
                widthAndHeight.y += spacY;
            }
        }

    }

    //刷新深度 
    public void UpdateDepth() 
	{
        // Pushes depth to every child without a relayout; each entry needs the widget CheckObj
        // gave it.
        for (int i = 0; i < widgetInfos.Count; i++) 
		{
            for (int j = 0; j < widgetInfos[i].Count; j++) 
			{
                UIWidget widget = widgetInfos[i][j].widget;
                widget.depth = depth;
            }
        }
    }

    Font GetFontAsset(string fontName) 
	{
        // An empty name means "default", so the loader is not called.
        if (string.IsNullOrEmpty(fontName)) 
		{
            return defaultFont;
        }
        if (customGetFont != null)
        {
            Font font = customGetFont(fontName);
            if (font != null)
            {
                return font;
            }
        }
        return defaultFont;
    }

    UIAtlas GetAtlasAsset(string atlasName) 
	{
        // Tags without an atlas part reach here with an empty name and use defaultAtlas.
        if (string.IsNullOrEmpty(atlasName))
        {
            return defaultAtlas;
        }
        if (customGetAtlas != null)
        {
            UIAtlas atlas = customGetAtlas(atlasName);
            if (atlas != null) 
			{
                return atlas;
            } 
        }
        return defaultAtlas;
     }

    void GetAtlasAndSprite(string spritePath, out string atlasName, out string spriteName) 
	{
        // Splits at the last '/': "ui/icons/star" gives atlas "ui/icons" and sprite "star". A path
        // without '/' is all sprite name, and an empty path leaves both empty.
        atlasName = string.Empty;
        spriteName = string.Empty;
        if (spritePath.Length > 0)
        {
            if (spritePath.Contains("/")) 
			{
                string[] pathParts = spritePath.Split('/');
                spriteName = pathParts[pathParts.Length - 1];
                atlasName = spritePath.Substring(0, spritePath.Length - spriteName.Length - 1);
            }
            else 
			{
                spriteName = spritePath;
            }
        }
    }

    //让控件坐标点最近的点取整 
    public void MakePositionPerfect() 
	{
        // Rounds x and y to the nearest whole unit and z up, so (10.4, -3.6, 0.2) becomes (10, -4,
        // 1).
        CheckSpacX();
        Vector3 position = transform.localPosition;
        position.x = Mathf.RoundToInt(position.x);
        position.y = Mathf.RoundToInt(position.y);
        position.z = Mathf.CeilToInt(position.z);
        transform.localPosition = position;
    }

    //让显示的内容最近的点取整 
    public void MakePixelPerfect() 
	{
        // Rewrites each font tag's parameters to (FontSize,FontSize), so "{Font(30,30):F}" with
        // FontSize 16 becomes "{Font(16,16):F}". Index 5 is just past "{Font". Matches are found
        // again on each pass because every edit shifts later tags, and each edit that changes text
        // triggers a layout through the setter.
        CheckSpacX();
        string patternStr = @"{Font([^:{}]*):([^{}]*)}";
        MatchCollection mc = Regex.Matches(text, patternStr, RegexOptions.IgnoreCase);
        for (int i = 0; i < mc.Count; i++) 
		{
            mc = Regex.Matches(text, patternStr, RegexOptions.IgnoreCase);
            Match m = mc[i];
            int value = FontSize;
            text = text.Remove(m.Index + 5, m.Groups[1].Length);
            text = text.Insert(m.Index + 5, "(" + value + "," + value + ")");
        }

        patternStr = @"{Texture\(([0-9]{0,5}),([0-9]{0,5})(.*)\):([^{}]*)}";
        mc = Regex.Matches(text, patternStr, RegexOptions.IgnoreCase);
        for (int i = 0; i < mc.Count; i++) 
		{
            mc = Regex.Matches(text, patternStr, RegexOptions.IgnoreCase);
            Match m = mc[i];
            //图集
            string atlasName;
            string spriteName;
            GetAtlasAndSprite(m.Groups[4].Value, out atlasName, out spriteName);
        }

        UpdateInfo();
    }

    Vector2 GetSpriteDefaultSize(UIAtlas atlas, string spriteName) 
	{
        // Without an atlas, or with isShowActualSize off, the size is FontSize square. A missing
        // or empty sprite name falls back to the atlas's first sprite.
        if (atlas == null) 
		{
            return new Vector2(FontSize, FontSize);
        }
        UISpriteData spriteData = null;
        if (!string.IsNullOrEmpty(spriteName))
        {
            spriteData = atlas.GetSprites(spriteName);
        }
        if (spriteData == null && atlas.spriteList.Count > 0)
        {
            spriteData = atlas.spriteList[0];
        }
        if (spriteData == null || !isShowActualSize) 
		{
            return new Vector2(FontSize, FontSize);
        }
        return new Vector2(spriteData.width, spriteData.height);
    }

    /// <summary>
    /// The fallback Vector2 loses z when a caller passes a Vector3, so sprite entries sized this
    /// way have z 0.
    /// </summary>
    public Vector2 GetSpriteDefaultPrintSize(string atlasPath, Vector2 fontSize) 
	{
        string atlasName;
        string spriteName;
        GetAtlasAndSprite(atlasPath, out atlasName, out spriteName);
        UIAtlas atlas = GetAtlasAsset(atlasName);
        if (atlas != null)
        {
            return GetSpriteDefaultSize(atlas, spriteName);
        }
        return fontSize;
    }


    /// <summary>
    /// Children are shown only while this object is active and the component is enabled; both
    /// OnEnable and OnDisable re-evaluate it.
    /// </summary>
    void OnEnable() 
	{
        CheckChildrenVisible();
    }

    void OnDisable() 
	{
        CheckChildrenVisible();
    }

    void CheckChildrenVisible() 
	{
        bool visible = (gameObject.active && enabled);
        for (int i = 0; i < widgetInfos.Count; i++) 
		{
            for (int j = 0; j < widgetInfos[i].Count; j++)
            {
                UIWidget widget = widgetInfos[i][j].widget;
                if (widget != null) 
				{
                    widget.gameObject.SetActive(visible);
                }
            }
        }
    }

    void UpdateStatic() 
	{
        // Storing the new value first stops Update from detecting the same change again.
        preIsStatic = gameObject.isStatic;
        for (int i = 0; i < widgetInfos.Count; i++)
        {
            for (int j = 0; j < widgetInfos[i].Count; j++)
            {
                UIWidget widget = widgetInfos[i][j].widget;
                if (widget != null)
                {
                    widget.gameObject.isStatic = preIsStatic;
                }
            }
        }
       
    }

    void UpdateTag()
    {
        // Only children with widgets are updated; children created later copy preTag in CheckObj.
        preTag = gameObject.tag;
        for (int i = 0; i < widgetInfos.Count; i++)
        {
            for (int j = 0; j < widgetInfos[i].Count; j++)
            {
                UIWidget widget = widgetInfos[i][j].widget;
                if (widget != null)
                {
                    widget.gameObject.tag = preTag;
                }
            }
        }
    }

    void UpdateLayer()
    {
        // Unlike tag and static flag, CheckObj does not copy the layer onto new children.
        preLayer = gameObject.layer;
        for (int i = 0; i < widgetInfos.Count; i++)
        {
            for (int j = 0; j < widgetInfos[i].Count; j++)
            {
                UIWidget widget = widgetInfos[i][j].widget;
                if (widget != null)
                {
                    widget.gameObject.layer = preLayer;
                }
            }
        }
    }

    /// <summary>
    /// Unity also calls a method named Reset when the component is reset in the editor. Destroy is
    /// deferred, but both lists are cleared at once so nothing refers to the dying children.
    /// </summary>
    private void Reset() 
	{
        for (int i = 0; i < widgetInfos.Count; i++) 
		{
            for (int j = 0; j < widgetInfos[i].Count; j++) 
			{
                var widget = widgetInfos[i][j].widget;
                if (widget != null) 
				{
                    GameObject.Destroy(widget.gameObject);
                }
            }
        }
        rowColumnInfo.Clear();
        widgetInfos.Clear();
    }

    //Add collider, for click event
    public void AddCollider() 
	{
        // Covers every current child; children made by a later layout get colliders only if they
        // carry handlers.
        for (int i = 0; i < widgetInfos.Count; i++) 
		{
            for (int j = 0; j < widgetInfos[i].Count; j++) 
			{
                AddColliderForChild(i, j);
            }
        }
    }

    //Delete collider 
    public void DeleteCollider() 
	{
        // Removes only the BoxCollider; button message components stay.
        for (int i = 0; i < widgetInfos.Count; i++) 
		{
            for (int j = 0; j < widgetInfos[i].Count; j++)
            {
                var widget = widgetInfos[i][j].widget;
                if (widget != null) 
				{
                    Destroy(widget.gameObject.GetComponent<BoxCollider>());
                }
            }
        }
    }

    //Add collider for child object
    public void AddColliderForChild(int rowIndex, int columnIndex) 
	{
        // Indices past the end of the lists are ignored.
        if (rowIndex < widgetInfos.Count && columnIndex < widgetInfos[rowIndex].Count)
        {
            var widget = widgetInfos[rowIndex][columnIndex].widget;
            if (widget != null)
            {
                NGUITools.AddWidgetCollider(widget.gameObject);
            }
        }
    }

    //Delete collider for child object
    public void DeleteColliderForChild(int rowIndex, int columnIndex) 
	{
        if (rowIndex < widgetInfos.Count && columnIndex < widgetInfos[rowIndex].Count)
        {
            var widget = widgetInfos[rowIndex][columnIndex].widget;
            if (widget != null)
            {
                Destroy(widget.gameObject.GetComponent<BoxCollider>());
            }
        }
    }

    /// <summary>
    /// Compares by reference against each label entry's resolved font, including fonts loaded for
    /// tags.
    /// </summary>
    public bool IsFontUsed(Font font) 
	{
        for (int i = 0; i < widgetInfos.Count; i++) 
		{
            for (int j = 0; j < widgetInfos[i].Count; j++)
            {
                WidgetInfo info = widgetInfos[i][j];
                if (info != null && info is LabelInfo)
                {
                    LabelInfo labelInfo = info as LabelInfo;
                    if (labelInfo.font == font) 
					{
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Compares by reference against each sprite entry's resolved atlas, including defaultAtlas
    /// fallbacks.
    /// </summary>
    public bool IsAtlasUsed(UIAtlas atlas) 
	{
        for (int i = 0; i < widgetInfos.Count; i++)
        {
            for (int j = 0; j < widgetInfos[i].Count; j++)
            {
                WidgetInfo info = widgetInfos[i][j];
                if (info != null && info is SpriteInfo)
                {
                    SpriteInfo spriteInfo = info as SpriteInfo;
                    if (spriteInfo.atlas == atlas)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    //根据剩余事件设置 
    public void SetMixStrByTime(int num, int time, SetMixStrByTimeDelegate callBack) {
        // Counts a shown number from 0 toward num over time seconds in 0.05 s ticks, 20 per
        // second, using integer steps. With num 1000 and time 2, addValue is 25 per tick. If a
        // count is already running, num and time are added to what remains, the step is recomputed
        // from the current value, and the callback is replaced. A num smaller than time×20 gives
        // step 0, so only the last tick shows the target.
        if (nowTime != 0)
        {
            nowTime += time;
            targetValue += num;
            addValue = (targetValue - nowValue) / (int)(nowTime * 20);
            SetMixStrByTimeOver = callBack;
        }
        else
        {
            nowTime = time;
            targetValue = num;
            nowValue = 0;
            addValue = num / (time * 20);
            SetMixStrByTimeOver = callBack;
            // The first tick comes after 0.1 s, then one every 0.05 s, matching the 20-per-second
            // step size.
            InvokeRepeating("ShowNumByTime", 0.1f, 0.05f);
        }

    }

    public void CloseMixStrByTime()
    {
        // Stops the count, clears its state so the next call starts fresh, and shows "0".
        targetValue = 0;
        nowValue = 0;
        addValue = 0;
        nowTime = 0;
        CancelInvoke("ShowNumByTime");
        SetZhanLi("0");
    }

    private void RepNumByTime()
    {
        targetValue = 0;
        nowValue = 0;
        addValue = 0;
        nowTime = 0;

    }

    private void ShowNumByTime() {
        // Each tick adds the step and takes 0.05 s off the time left; when the time runs out, the
        // exact target is shown so rounding in the step never leaves the count short.
        nowValue += addValue;
        nowTime -= 0.05f;
        if (nowTime <= 0){
            SetZhanLi(targetValue.ToString());
            CancelInvoke("ShowNumByTime");
            // Clearing nowTime lets the next SetMixStrByTime call start a fresh count instead of
            // extending this one, also a call from the finish callback.
            RepNumByTime();
            if (SetMixStrByTimeOver != null){
                SetMixStrByTimeOver();
            }
        }else{
            SetZhanLi(nowValue.ToString());
        }
    }


    //根据变化事件设置战力变化 
    public void SetCombatPowerStr(long newPower) 
	{
        // The first value is shown directly. Each later value cancels any running animation and
        // counts from the value on screen in steps of one twentieth of the difference, at least
        // ±1, every 0.1 s. Going from 1000 to 1500 moves by 25 per tick; going from 1000 to 1007
        // moves by 1.
        if (oldPower == 0)
        {
            newZhanli = newPower;
            oldPower = newPower;
            currPower = newPower;
            SetZhanLi(newPower.ToString());
        }
        else
        {
            // The previous animation stops wherever it is, and currPower becomes the new starting
            // point.
            CancelInvoke("SetCombatPower");
            oldPower = currPower;
            newZhanli = newPower;

            changeCount = newPower - oldPower;
            if (Mathf.Abs(changeCount) < 20)
            {
                if (changeCount > 0)
                {
                    changeCount = 1;
                }
                else if (changeCount < 0)
                {
                    changeCount = -1;
                }
            }
            else
            {
                changeCount = changeCount / 20;
            }

            InvokeRepeating("SetCombatPower", 0.1f, 0.1f);
        }
    }

    public void SetCombatPower() {
        // 防止 InvokeRepeating 异步发生是当前的值已经超过的情况
        if (oldPower >= newZhanli && currPower <= newZhanli || oldPower <= newZhanli && currPower >= newZhanli)
        {
            // Reached once the shown value has met or passed the target in the direction of
            // travel. From 1000 toward 1500, a value of 1525 snaps to 1500 and the repeat stops.
            SetZhanLi(newZhanli.ToString());
            CancelInvoke("SetCombatPower");
            oldPower = newZhanli;
            currPower = newZhanli;
        }
        else
        {
            // Otherwise the value moves by one step and is shown.
            currPower += changeCount;
            SetZhanLi(currPower.ToString());
        }
    }

    //设置战力，数字图片 
    public void SetZhanLi(string zhanliText) {
        // Builds one lowercase texture tag per character, with a fixed sprite-name prefix plus
        // that character. The regex ignores case and the path has no '/', so each character
        // becomes a sprite of defaultAtlas. Text changes only when the object is active and the
        // string is not empty. The object is activated in either case.
        if (gameObject.activeSelf){
            if (zhanliText.Length > 0){
                // Enabling the component makes Update poll and rebuild again.
                enabled = true;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < zhanliText.Length; i++)
                {
                    sb.Append("{texture:n-战力数字-");
                    sb.Append(zhanliText[i]);
                    sb.Append("}");
                }
                text = sb.ToString();
            }
        }
        NGUITools.SetActive(gameObject, true);
    }

    /// <summary>
    /// The Outline effect needs at least 1 unit between pieces: a spacX of 0 becomes 1, while 3
    /// stays 3.
    /// </summary>
    public void CheckSpacX() 
	{
        if (effectStyle == UILabel.Effect.Outline) 
		{
            spacX = (spacX > 0) ? spacX : 1;
        }
    }

    /// <summary>
    /// Callback run once a SetMixStrByTime count reaches its target.
    /// </summary>
    public delegate void SetMixStrByTimeDelegate();

    #region 继承子类

    /// <summary>
    /// Member names match the NGUI component class names, so CheckObj compares them with ToString
    /// and GetType().Name.
    /// </summary>
    public enum WidgetType 
	{
        UILabel,
        UISprite
    }
    #endregion
}
