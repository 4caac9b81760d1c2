/*
 * Lays out a tagged rich-text string as a grid of child NGUI labels and sprites under this object.
 * Setting text runs UpdateInfo, which snapshots the settings and then parses in nested passes:
 * {Font...} tags choose font and size, {Mg:...}...{Mg} spans attach button messages, {Texture...}
 * tags become sprites, and the remaining text is cut at line breaks and wrap points into label
 * pieces, each prefixed with the colour tags still open where it starts. The passes share rowIndex
 * and columnIndex by reference and fill widgetInfos and rowColumnInfo. CheckObj then creates,
 * reuses or destroys child widgets to match, CalculatePrintedSize derives the block size, and
 * UpdatePosition places every child. Update keeps scale, static flag, tag and layer in sync, and a
 * counter animation sends digit sprites through the same text path.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Start and Update also run in the editor, so layouts rebuild while a scene is edited; CheckObj
/// removes children with DestroyImmediate, which works in edit mode as well as play mode.
/// </summary>
[ExecuteInEditMode]
public class UIMix2014_8_28 : MonoBehaviour {
	/// <summary>
	/// When null, UpdateInfo destroys every child and clears the layout instead of parsing. It is
	/// also the fallback for font tags whose name is empty or cannot be found.
	/// </summary>
	public UIFont defaultFont;
	/// <summary>
	/// Fallback atlas for texture tags with no atlas part in their path or whose atlas cannot be
	/// found by name.
	/// </summary>
	public UIAtlas defaultAtlas;
	/// <summary>
	/// The pre* fields form the snapshot that hasChanged compares against. Only the counts of
	/// fontList and atlasList are kept, so replacing an element without changing the count is not
	/// detected.
	/// </summary>
	private UIFont preDefaultFont;
	private UIAtlas preDefaultAtlas;
	private int preFontListCount = 0;
	private int preAtlasListCount = 0;
	/// <summary>
	/// GetFontAsset searches these by asset name before it tries customGetFont.
	/// </summary>
	public List<UIFont> fontList = new List<UIFont>();
	public List<UIAtlas> atlasList = new List<UIAtlas>();


	/// <summary>
	/// Assigned in Start, so it refers to whichever instance ran Start most recently.
	/// </summary>
	public static UIMix2014_8_28 instance;


    /// <summary>
    /// Default width and height for plain text and for font tags without a size. Every child label
    /// gets this font size, and sprites fall back to a square of this size.
    /// </summary>
    public int FontSize = 16;


	/// <summary>
	/// One inner list per row and one entry per column in reading order. Entries survive between
	/// passes and are overwritten in place; CheckObj trims rows and columns beyond what the latest
	/// pass produced.
	/// </summary>
	public List<List<WidgetInfo>> widgetInfos = new List<List<WidgetInfo>>();
	/// <summary>
	/// Cleared at the start of each UpdateInfo and rebuilt by SetWidgetBaseInfo. Its row count and
	/// per-row columnCount decide which widgetInfos entries CheckObj keeps.
	/// </summary>
	public List<LineInfo> rowColumnInfo = new List<LineInfo>();
	
	public int visibleFlag = -1;
	
	/// <summary>
	/// Fallback lookups used only after the matching list has no asset with the requested name.
	/// </summary>
	public CustomGetFont customGetFont;
	public CustomGetAtlas customGetAtlas;
	
	/// <summary>
	/// When set, label pieces cut by single-line wrapping get a fixed width in CheckObj.
	/// </summary>
	public bool	isHistoryChat = false;
	/// <summary>
	/// Wrap width in pixels. Zero or less disables wrapping; a positive value also becomes the
	/// reported width in CalculatePrintedSize.
	/// </summary>
	public int lineWidth = 0;
	/// <summary>
	/// Horizontal gap added between columns and before the first column; spacY is the gap between
	/// rows.
	/// </summary>
	public int spacX = 0;
	public int spacY = 0;
	
	/// <summary>
	/// Not serialized, so every loaded or instantiated copy starts with the flag set.
	/// </summary>
	[System.NonSerialized]
	private bool mChanged = true;

	/// <summary>
	/// Hidden backing fields; go through the properties so that the password and encoding exclusion
	/// and mChanged stay consistent.
	/// </summary>
	[HideInInspector][SerializeField] private bool mPassword = false;
	[HideInInspector][SerializeField] private bool mCustomNewLine = true;
	[HideInInspector][SerializeField] private bool mSupportEncoding = true;
	[HideInInspector][SerializeField] private string mText = string.Empty;

	public UILabel.TypingCustom typingCustom;
	public UILabel.Effect effectStyle;
	private string preText = string.Empty;
	private bool preCustomNewLine = true;
	private bool preSupportEncoding = true;
	private UILabel.TypingCustom preTypingCustom;
	private UILabel.Effect preEffectStyle;
	
	/// <summary>
	/// When false, text or a sprite that would need a new row instead ends the current segment, and
	/// the rest of that segment is dropped.
	/// </summary>
	public bool multiLine = true;
	public int depth = 0;
	public bool isChatWindow = false;
	public Color effectColor = Color.black;
	public Color color = Color.white;
	public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
	/// <summary>
	/// When set, every sprite takes its default atlas size and any (w,h) in its tag is ignored.
	/// </summary>
	public bool trueTextureSize = true;
	/// <summary>
	/// When set, items shorter than their row are vertically centred; otherwise UpdatePosition
	/// pushes them to the row's bottom.
	/// </summary>
	public bool centerAlign = false;
	/// <summary>
	/// When false, each sprite is tinted with the colour of the enclosing [rrggbb] tag at its
	/// position.
	/// </summary>
	public bool dontChangedTextureColor = true;
	/// <summary>
	/// Chooses the sprite size: true takes the atlas sprite size, false takes FontSize height with
	/// the stored aspect ratio.
	/// </summary>
	public bool isShowActualSize = true;
	/// <summary>
	/// Receiver of the UIButtonMessage components built from message spans; when null, this object
	/// receives them.
	/// </summary>
	public GameObject massageTarget;
	
	/// <summary>
	/// Block size in local units before scaling, written only by CalculatePrintedSize; it stays
	/// (1,1) when there is no font.
	/// </summary>
	private Vector2 mRelativeSize = Vector2.one;
	
	private int preLineWidth = 0;
	private int preSpaceX = 0;
	private int preSpaceY = 0;
	private bool prePassword = false;
	private bool preMultiLine = true;
	private Color preEffectColor = Color.black;
	private Color preColor = Color.white;
	private UIWidget.Pivot prePivot = UIWidget.Pivot.Center;
	private bool preTrueTextureSize = true;
	private bool preCenterAlign = false;
	private bool preDontChangedTextureColor = true;
	private int preDepth = 0;
	private Vector3 preScale = Vector3.one;
	private bool preIsStatic = false;
	private string preTag = string.Empty;
	private int preLayer = 0;
	
	public string text {
	    get {
	        return mText;
	    }
	    // Only a changed value triggers an immediate, synchronous UpdateInfo; assigning the same
	    // string does nothing, even if other settings changed.
	    set {
	        if (mText != value) {
	            mText = value;
	            UpdateInfo();
	        }
	    }
	}
	public float alpha {
	    get {
	        return color.a;
	    }
	    // Only the stored colour changes; children receive it on the next UpdateInfo, when labels
	    // are built with the current colour.
	    set {
	        color.a = value;
	    }
	}
	/// <summary>
	/// Fraction of the size to offset by for the pivot: x is -0.5 for the centre column and -1 for
	/// the right column, y is 0.5 for the middle row and 1 for the bottom row. For example,
	/// BottomRight gives (-1, 1) and TopLeft gives (0, 0).
	/// </summary>
	public Vector2 pivotOffset {
	    get {
	        Vector2 zero = Vector2.zero;
	        if (pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Bottom) {
	            zero.x = -0.5f;
	        } else if (pivot == UIWidget.Pivot.TopRight || pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.BottomRight) {
	            zero.x = -1f;
	        }
	        if (pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Right) {
	            zero.y = 0.5f;
	        } else if (pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.BottomRight) {
	            zero.y = 1f;
	        }
	        return zero;
		}
	}
	public static UIMix2014_8_28 getInstance() {
	    return instance;
	}
	public bool password {
	    get {
	        return mPassword;
	    }
	    set {
	        if (mPassword != value) {
	            mPassword = value;
	            // Password and encoding exclude each other: enabling masking turns off tag
	            // parsing, disabling it turns parsing back on, and the supportEncoding setter turns
	            // masking off.
	            mSupportEncoding = !value;
	            mChanged = true;
	        }
	    }
	}
	public bool customNewLine {
	    get {
	        return mCustomNewLine;
	    }
	    set {
	        if (mCustomNewLine != value) {
	            mCustomNewLine = value;
	            mChanged = true;
	        }
	    }
	}
	/// <summary>
	/// Any change also clears password, so re-enabling encoding removes the masking.
	/// </summary>
	public bool supportEncoding {
	    get {
	        return mSupportEncoding;
	    }
	    set {
	        if (mSupportEncoding != value) {
	            mSupportEncoding = value;
	            mPassword = false;
	            mChanged = true;
	        }
	    }
	}
	/// <summary>
	/// True when mChanged is set or any tracked setting differs from the snapshot taken by the last
	/// false assignment.
	/// </summary>
	public bool hasChanged {
	    get {
	        return mChanged 
			|| preText != text
			|| preDefaultFont != defaultFont 
			|| preDefaultAtlas != defaultAtlas
			|| preFontListCount != fontList.Count 
			|| preAtlasListCount != atlasList.Count
			|| preLineWidth != lineWidth 
			|| preSpaceX != spacX
			|| preSpaceY != spacY
			|| prePassword != password
			|| preCustomNewLine != customNewLine
			|| preSupportEncoding != supportEncoding
			|| preMultiLine != multiLine
			|| preTypingCustom != typingCustom
			|| preEffectStyle != effectStyle
			|| preEffectColor != effectColor
			|| preDepth != depth
			|| preColor != color
			|| prePivot != pivot
			|| preTrueTextureSize != trueTextureSize
			|| preCenterAlign != centerAlign
			|| preDontChangedTextureColor != dontChangedTextureColor;
	    }
	    // Assigning false copies every tracked setting into its pre* snapshot; assigning true only
	    // raises the flag.
	    set {
	        mChanged = value;
	        if (!value) {
				preText = text;
				preDefaultFont = defaultFont;
				preDefaultAtlas = defaultAtlas;
				preFontListCount = fontList.Count;
				preAtlasListCount = atlasList.Count;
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
	private UIPanel mPanel;
	/// <summary>
	/// Converts the local block size back to pixels with the current local scale.
	/// </summary>
	public Vector2 pixelSize {
	    get {
	        return new Vector2(relativeSize.x * transform.localScale.x, relativeSize.y * transform.localScale.y);
	    }
	}
	public Vector2 relativeSize {
	    get {
	        return mRelativeSize;
	    }
	}
	/// <summary>
	/// For a single-row layout, the width is the sum of the children's widths plus spacX between
	/// them, capped at pixelSize.x. Layouts with several rows return pixelSize unchanged.
	/// </summary>
	public Vector2 showPixelSize {
	    get {
	        Vector2 result = pixelSize;
	        float realWidth = 0f;
	        if (widgetInfos.Count == 1) {
	            for (int k = 0; k < widgetInfos[0].Count; k++) {
	                UIWidget widget = widgetInfos[0][k].widget;
	                if (null != widget) {
	                    if (widget is UILabel) {
	                        realWidth += (widget as UILabel).pixelSize.x;
	                    } else if (widget is UISprite) {
	                        realWidth += widget.width;
	                    }
	                    if (k != widgetInfos[0].Count - 1) {
	                        realWidth += spacX;
	                    }
	                }
	            }
	            result.x = Mathf.Min(realWidth, result.x);
	        }
	        return result;
	    }
	}
	/// <summary>
	/// Looked up once through UIPanel.Find and then cached.
	/// </summary>
	private UIPanel panel {
	    get {
	        if (mPanel == null) {
	            mPanel = UIPanel.Find(transform);
	        }
	        return mPanel;
	    }
	}
	/// <summary>
	/// Snapshots static flag, tag and layer, so Update can detect later changes and newly created
	/// children can copy them.
	/// </summary>
	void Start() {
        instance = this;
		CheckSpacX();
		mChanged = true;
		preScale = transform.localScale;
		preIsStatic = gameObject.isStatic;
		preTag = gameObject.tag;
		preLayer = gameObject.layer;
	}
	/// <summary>
	/// Polls for changes each frame. A scale change only recomputes the size; the children are not
	/// moved again.
	/// </summary>
	void Update() {
		if (preScale != transform.localScale) {
			preScale = transform.localScale;
			CalculatePrintedSize();
		}
		if (preIsStatic != gameObject.isStatic) {
			UpdateStatic();
		}
		if (preTag != gameObject.tag) {
			UpdateTag();
		}
		if (preLayer != gameObject.layer) {
			UpdateLayer();
		}
	}
	/// <summary>
	/// Width is the widest row (measured width plus one spacX), divided by the x scale and at least
	/// 1. Height is the sum of row heights plus spacY between rows, divided by the y scale. Example
	/// at scale 1: rows 100 and 80 wide, heights 16 and 20, spacX 2, spacY 4 give (102, 40).
	/// </summary>
	private void CalculatePrintedSize() {
	    if (null == defaultFont) {
	        mRelativeSize = Vector2.one;
	        return;
	    }
	    float width = 1;
	    float height = 1;
	    float localWidth = 0;
	    float localHeight = 0;
	    for (int i = 0; i < widgetInfos.Count; i++) {
	        localWidth = 0;
			// Measures the whole row through its last column.
			float preWidth = GetPreWidth(i, widgetInfos[i].Count - 1);
			localWidth = preWidth / transform.localScale.x;
			localWidth += spacX / transform.localScale.x;
	        if (localWidth > width) {
	            width = localWidth;
	        }
	        // Reads rowColumnInfo by the same row index, which holds once CheckObj has trimmed
	        // widgetInfos to the rows of the latest pass.
	        float rowHeight = rowColumnInfo[i].lineHeight;
	        if (i != widgetInfos.Count - 1) {
	            rowHeight += spacY;
	        }
	        localHeight += rowHeight / transform.localScale.y;
	        if (localHeight > height) {
	            height = localHeight;
	        }
	    }
	    // A positive lineWidth replaces the measured width entirely.
	    if (lineWidth > 0) {
	        width = lineWidth / transform.localScale.x;
	    }
	    mRelativeSize = new Vector2(width, height);
	}
	/// <summary>
	/// Rebuilds the entire layout. The order matters: the parse fills the entries, CheckObj creates
	/// widgets whose sprite widths GetPreWidth and UpdatePosition then read, and UpdatePosition
	/// needs relativeSize from CalculatePrintedSize.
	/// </summary>
	public void UpdateInfo() {
	    // Taking the snapshot first means setting changes made during the rebuild still show up in
	    // hasChanged.
	    hasChanged = false;
	    if (null == defaultFont) {
			Reset();
	        return;
	    }
	    // Only the row metadata is cleared. widgetInfos entries are overwritten in place, so a
	    // child at the same slot with the same type keeps its widget.
	    rowColumnInfo.Clear();
	    SetInfoByFont();
	    CheckObj();
	    CalculatePrintedSize();
	    UpdatePosition();
	}
	
	/// <summary>
	/// Top level of the parse. It splits the text at {Font...} tags and sends each segment on with
	/// its font and size, starting at row 0, column 0.
	/// </summary>
	private void SetInfoByFont() {
	    int rowIndex = 0;
	    int columnIndex = 0;
	    UIFont font = defaultFont;
	    string message = text;
	    Vector3 fontSize = new Vector3(FontSize, FontSize, 1);
		if (password) {
			// The "." pattern replaces each character except '\n' with '*', so line breaks survive
			// masking.
			message = Regex.Replace(text, ".", "*", RegexOptions.IgnoreCase);
		}
	    // Without encoding, the whole text goes straight to wrapping and any tags appear
	    // literally.
	    if (!supportEncoding) {
	        SetInfoByWraped(0, ref rowIndex, ref columnIndex, font, message, fontSize,null);
	        return;
	    }
	    // Group 1 is the optional size part, such as "(24,20)", and group 2 is the font name. The
	    // match is case-insensitive, so "{font:...}" also matches.
	    string r = "{Font([^:{}]*):([^{}]*)}";
	    MatchCollection mc = Regex.Matches(text, r, RegexOptions.IgnoreCase);
	    if (mc.Count == 0) {
	        SetInfoByMessage(0, ref rowIndex, ref columnIndex, font, message, fontSize);
	        return;
	    }
	    for (int i = 0; i < mc.Count; i++) {
	        Match m = mc[i];
	        // Text before the first tag uses the default font and size.
	        if (i == 0 && m.Index > 0) {
	            font = defaultFont;
	            message = text.Substring(0, m.Index);
	            fontSize = new Vector3(FontSize, FontSize, 1);
	
	            SetInfoByMessage(0, ref rowIndex, ref columnIndex, font, message, fontSize);
	        }
	        // Each tag governs the text from its end up to the next font tag or the end of the
	        // string.
	        int start = m.Index + m.Value.Length;
	        if (start < text.Length) {
	            if (i < mc.Count - 1) {
	                message = text.Substring(start, mc[i + 1].Index - start);
	            } else {
	                message = text.Substring(start, text.Length - start);
	            }
	            // Segments that hold only colour markup are skipped and leave no entries.
	            if (IsValidText(message)) {
	                font = GetFontAsset(m.Groups[2].Value);
	                if (m.Groups[1].Value.Length > 0) {
	                    // Example: "{Font(24,20):big}" gives a size of (24, 20, 1). A size part in
	                    // any other form, or no size part, falls back to FontSize square.
	                    r = @"\(([0-9]{1,5}),([0-9]{1,5})\)";
	                    MatchCollection meatches = Regex.Matches(m.Groups[1].Value, r, RegexOptions.IgnoreCase);
	                    if (meatches.Count > 0) {
	                        fontSize = new Vector3(float.Parse(meatches[0].Groups[1].Value), float.Parse(meatches[0].Groups[2].Value), fontSize.z);
	                    } else {
	                        fontSize = new Vector3(FontSize, FontSize, 1);
	                    }
	                } else {
	                    fontSize = new Vector3(FontSize, FontSize, 1);
	                }
	                // The segment's offset in the full text goes along, so colour lookups further
	                // down index the right characters.
	                SetInfoByMessage(start, ref rowIndex, ref columnIndex, font, message, fontSize);
	            }
	        }
	    }
	}
	/// <summary>
	/// Second level: splits a font segment at message spans and sends the plain parts and the span
	/// contents on to SetInfoByTexture, with messages attached only to the contents.
	/// </summary>
	void SetInfoByMessage(int startIndex, ref int rowIndex, ref int columnIndex, UIFont font, string text, Vector3 fontSize) {
	    if (!supportEncoding) {
	        SetInfoByTexture(startIndex, ref rowIndex, ref columnIndex, font, text, fontSize, null);
	        return;
	    }
	    // Group 1 is the message list and group 2 is the content, which stops before the next
	    // "{Mg" of any case. For example, "{Mg:OnClick,Buy}Shop{Mg}" gives "OnClick,Buy" and
	    // "Shop".
	    string r = "{Mg:([^{}]*)}((.(?!{mg))*.){Mg}";
	    MatchCollection mc = Regex.Matches(text, r, RegexOptions.IgnoreCase);
	    if (mc.Count == 0) {
	        SetInfoByTexture(startIndex, ref rowIndex, ref columnIndex, font, text, fontSize, null);
	        return;
	    }
	    int lastLength = 0;
	    for (int i = 0; i < mc.Count; i++) {
	        Match m = mc[i];
	        // Plain text before the span is laid out without messages.
	        if (lastLength < m.Index) {
	            string message = text.Substring(lastLength, m.Index - lastLength);
	            SetInfoByTexture(startIndex + lastLength, ref rowIndex, ref columnIndex, font, message, fontSize, null);
	            lastLength = m.Index;
	        }
	        if (lastLength == m.Index) {
	            List<Message> messageList = null;
	            string meassgaeValue = m.Groups[1].Value;
	            
	            if (!string.IsNullOrEmpty(meassgaeValue)) {
	                // Entries are separated by '|' and fields by ','. The fields are the trigger
	                // name, the function name, then any number of string parameters; for example,
	                // "OnClick,Buy,7" gives function Buy with parameters ["7"]. Entries with fewer
	                // than two fields are ignored.
	                string[] mArray = meassgaeValue.Split(new char[1] { '|' });
	                for (int k = 0; k < mArray.Length; k++) {
	                    string[] sArray = mArray[k].Split(new char[1] { ',' });
	                    
	                    if (sArray.Length >= 2) {
	                        // Enum.Parse throws for a name that is not a UIButtonMessage.Trigger
	                        // value, which aborts the whole rebuild.
	                        UIButtonMessage.Trigger trigger = (UIButtonMessage.Trigger)System.Enum.Parse(typeof(UIButtonMessage.Trigger), sArray[0]);
	                        if (null == messageList) {
	                            messageList = new List<Message>();
	                        }
	                        Message message = new Message();
	                        message.trigger = trigger;
	                        message.functionName = sArray[1];
	                        message.parameters = new List<string>();
	                        for (int j = 2; j < sArray.Length; j++) {
	                            message.parameters.Add(sArray[j]);
	                        }
	                        messageList.Add(message);
	                    }
	                }

	            }
	            
	            // Child text starts after "{Mg:" (4 chars), the parameter group and the closing
	            // "}" (1 char); for a tag "{Mg:a}xy{Mg}" at offset 0 this gives 0 + 0 + 1 + 5 = 6,
	            // pointing at "x". Colour lookups use this index into the full text.
	            int childStartIndex = startIndex + lastLength + m.Groups[1].Length + 5;
	            string childString = m.Groups[2].Value;
	            SetInfoByTexture(childStartIndex, ref rowIndex, ref columnIndex, font, childString, fontSize, messageList);
	            // Advances past the whole span, including both markers.
	            lastLength += m.Value.Length;
	        }
	    }
	    // Text after the last span is laid out without messages.
	    if (lastLength < text.Length) {
	        string message = text.Substring(lastLength, text.Length - lastLength);
	        SetInfoByTexture(startIndex + lastLength, ref rowIndex, ref columnIndex, font, message, fontSize, null);
	    }
	}
	/// <summary>
	/// Third level: splits text at {Texture...} tags, turns each tag into a sprite entry at the
	/// current row and column, and sends the text between tags to SetInfoByWraped.
	/// </summary>
	void SetInfoByTexture(int startIndex, ref int rowIndex, ref int columnIndex, UIFont font, string text, Vector3 fontSize, List<Message> messageList) {
	    if (!supportEncoding) {
	        SetInfoByWraped(startIndex, ref rowIndex, ref columnIndex, font, text, fontSize, messageList);
	        return;
	    }
	    // Group 1 holds the optional size and animation part, and group 2 holds the "atlas/sprite"
	    // path.
	    string r = "{Texture([^:{}]*):([^{}]*)}";
	    MatchCollection mc = Regex.Matches(text, r, RegexOptions.IgnoreCase);
	    if (mc.Count == 0) {
	        SetInfoByWraped(startIndex, ref rowIndex, ref columnIndex, font, text, fontSize, messageList);
	        return;
	    }
	    int lastLength = 0;
	    int i = 0;
	    while (i < mc.Count) {
	        Match m = mc[i];
	        if (lastLength < m.Index) {
	            string message = text.Substring(lastLength, m.Index - lastLength);
	            SetInfoByWraped(startIndex + lastLength, ref rowIndex, ref columnIndex, font, message, fontSize, messageList);
	            lastLength = m.Index;
	        }
	        if (lastLength == m.Index) {
	            // Inside group 1: width, height (either may be empty) and the rest. For example,
	            // "(32,32,12,run_)" gives 32, 32 and ",12,run_".
	            r = @"\(([0-9]{0,5}),([0-9]{0,5})(.*)\)";
	            MatchCollection meatches = Regex.Matches(m.Groups[1].Value, r, RegexOptions.IgnoreCase);
	            Vector3 spriteSize = fontSize;
	            // Size choice: with trueTextureSize set, the atlas default. Otherwise the explicit
	            // size when both numbers are non-zero, the atlas default when either is zero or
	            // empty, and fontSize when there is no size part.
	            if (trueTextureSize) {
	                spriteSize = GetSpriteDefaultPrintSize(m.Groups[2].Value, fontSize);
	            } else if (meatches.Count > 0) {
	                float width = 0;
	                if (meatches[0].Groups[1].Value.Length > 0) {
	                    width = float.Parse(meatches[0].Groups[1].Value);
	                }
	                float height = 0;
	                if (meatches[0].Groups[2].Value.Length > 0) {
	                    height = float.Parse(meatches[0].Groups[2].Value);
	                }
	                if (0 == width || 0 == height) {
	                    spriteSize = GetSpriteDefaultPrintSize(m.Groups[2].Value, fontSize);
	                } else {
	                    spriteSize = new Vector3(width, height, spriteSize.z);
	                }
	            }
	            // A sprite wider than the whole line can never fit, so it and the rest of this
	            // segment are dropped.
	            if (0 != lineWidth && lineWidth < spriteSize.x) {
	                return;
	            }
	            float preWidth = GetPreWidth(rowIndex, columnIndex);
	            // Wraps only when the row already has width. With multiLine, the loop moves to a
	            // new row and continues without advancing i, so the same tag is tried again there.
	            if (lineWidth > 0 && 0 != preWidth && preWidth + spriteSize.x + spacX > lineWidth) {
	                if (multiLine) {
	                    rowIndex++;
	                    columnIndex = 0;
	                    continue;
	                } else {
	                    return;
	                }
	            }
	            string atlasName = string.Empty;
	            string spriteName = string.Empty;
	            GetAtlasAndSprite(m.Groups[2].Value, out atlasName, out spriteName);
	            UIAtlas atlas = GetAtlasAsset(atlasName);
	            Color childColor = Color.white;
	            // Looks up the colour at the tag's position in the full text, which is why the
	            // offsets are carried down.
	            if (!dontChangedTextureColor) {
	                childColor = GetDefalutColorByIndex(startIndex + lastLength);
	            }
	            bool animation = false;
	            int fps = 30;
	            string animationPrefix = string.Empty;
	            // A rest such as ",12,run_" turns on animation with 12 fps and name prefix "run_";
	            // fps is taken from one to three digits.
	            if (meatches.Count > 0) {
	                r = @",([0-9]{1,3}),(.*)";
	                if (meatches[0].Groups[3].Value.Length > 0) {
	                    meatches = Regex.Matches(meatches[0].Groups[3].Value, r, RegexOptions.IgnoreCase);
	                    if (meatches.Count > 0) {
	                        animation = true;
	                        fps = int.Parse(meatches[0].Groups[1].Value);
	                        animationPrefix = meatches[0].Groups[2].Value;
	                    }
	                }
	            }
	            SetSpriteChildInfo(rowIndex, columnIndex, atlas, spriteName, spriteSize, childColor, animation, fps, animationPrefix, messageList);
	            lastLength += m.Value.Length;
	            // The sprite occupies this column, so following content starts in the next one.
	            columnIndex++;
	        }
	        i++;
	    }
	    // Trailing text that contains "RGBA(" in any case is not laid out at all.
	    if (lastLength < text.Length) {
	        string message = text.Substring(lastLength, text.Length - lastLength);
	        r = @"RGBA\(([0-9]{0,5})";
	        MatchCollection rgbaMatches = Regex.Matches(message, r, RegexOptions.IgnoreCase);
	        if (rgbaMatches.Count == 0) {
	            SetInfoByWraped(startIndex + lastLength, ref rowIndex, ref columnIndex, font, message, fontSize, messageList);
	        }
	    }
	}
    /// <summary>
    /// Last level: walks the characters, cuts the text into label entries at line breaks and at
    /// wrap points, and prefixes each piece with the colour tags open at its start, because each
    /// child label receives only its own substring.
    /// </summary>
    void SetInfoByWraped(int startIndex, ref int rowIndex, ref int columnIndex, UIFont font, string text, Vector3 fontSize, List<Message> messageList) {
		// If even one character of this size exceeds a positive lineWidth, the segment produces
		// nothing.
		if (0 != lineWidth && lineWidth < fontSize.x) {
	        return;
	    }
	    int length = text.Length;
	    float scale = fontSize.x / font.defaultSize;
	    string message = null;
	    int lastLength = 0;
	    int wraped = 0;

	    for (int index = 0; index < length;) {
			
	        char currentChar = text[index];
	        // With customNewLine, the two characters '\' and 'n' act as a line break, in addition
	        // to a real '\n'.
	        if (customNewLine && currentChar == '\\' && index < (length - 1) && text[index + 1] == 'n') {
	            message = text.Substring(lastLength, index - lastLength);
	            message = GetColorTagByIndex(startIndex + lastLength) + message;

	            SetLabelChildInfo(rowIndex, columnIndex, font, message, fontSize, color, messageList,0f);
	            rowIndex++;

	            columnIndex = 0;
	            index += 2;
	            lastLength = index;
	            wraped = 0;
	            // An empty label is placed at column 0 of the new row so that the row exists even
	            // if the text ends here or another break follows. The next piece overwrites that
	            // column, since columnIndex is reset to 0.
	            SetLabelChildInfo(rowIndex, 0, font, string.Empty, fontSize, color, null,0f);

	        } else if (currentChar == '\n') {
	            message = text.Substring(lastLength, index - lastLength);
	            message = GetColorTagByIndex(startIndex + lastLength) + message;

	            SetLabelChildInfo(rowIndex, columnIndex, font, message, fontSize, color, messageList, 0f);
	            rowIndex++;
	            columnIndex = 0;
	            index++;
	            lastLength = index;
	            wraped = 0;
	            SetLabelChildInfo(rowIndex, 0, font, string.Empty, fontSize, color, null, 0f);
	        } else {
	            // Colour markup ("[-]" and "[rrggbb]") is stepped over without a wrap check, so a
	            // break never falls inside a tag; the markup stays in the piece's substring.
	            if (supportEncoding) {
		            if (currentChar == '[') {
		                if (index + 2 < length) {
		                    if(text[index + 1] == '-' && text[index + 2] == ']') {
		                        index += 3;
		                        continue;
		                    } else if(index + 7 < length && text[index + 7] == ']') {
		                        string subString = text.Substring(index, 8);
		                        if(IsColorStr(subString)) {
		                            index += 8;
		                            continue;
		                        }
		                    }
		                }
		            }
				}
	            if (lineWidth > 0) {
	                int step = 1;
	                bool isChina = Regex.IsMatch(currentChar.ToString(), @"[\u4e00-\u9fa5]+$");
					// elsePreWidth is the measured width of the columns already set in this row up
					// to columnIndex, and wraped adds it once for every character scanned since
					// the last break.
					float elsePreWidth = GetPreWidth(rowIndex, columnIndex);
					wraped += (int)elsePreWidth;

	                bool wrapLine = false;
	                float actualWidth = 0;
					// When the row has no measured width, a wrap happens only once wraped minus
					// spacX exceeds lineWidth. Otherwise it happens when elsePreWidth plus wraped
					// exceeds lineWidth, and actualWidth is capped at lineWidth.
					if(elsePreWidth == 0) {
						if(wraped - spacX > lineWidth) {
							wrapLine = true;
						}
					} else if(elsePreWidth + wraped > lineWidth) {
						actualWidth = lineWidth;
	                    wrapLine = true;
	                }else {
						actualWidth = elsePreWidth + wraped;
					}
	                if (wrapLine) {
	                    message = text.Substring(lastLength, index - lastLength);
						
						// Chat history takes the piece up to the current index, as the other modes.
						if(isHistoryChat == true)
							message = text.Substring(lastLength, (index - lastLength));
						
	                    // index is not advanced, so the character that triggered the wrap is
	                    // examined again as the first character of the new row.
	                    if (multiLine) {
							if (IsValidText(message)) {
		                        message = GetColorTagByIndex(startIndex + lastLength) + message;
		                        SetLabelChildInfo(rowIndex, columnIndex, font, message, fontSize, color, messageList, 0f);
							}
	                        rowIndex++;
	                        columnIndex = 0;
	                        lastLength = index;
	                        wraped = 0;
						} else {//限制在一行
							// In single-line mode the piece is emitted with actualWidth as its
							// fixed width, and the rest of the segment is discarded.
							if (IsValidText(message)) {
				                message = GetColorTagByIndex(startIndex + lastLength) + message;

								SetLabelChildInfo(rowIndex, columnIndex, font, message, fontSize, color, messageList, actualWidth);
				                columnIndex++;
							}
							return;
						}
						
	                } else {
						index ++;
					}
	            } else {
					index ++;
				}
	        }
	    }
		
		// Whatever follows the last break or wrap becomes the final piece in this segment, and
		// later content moves one column on.
		if (lastLength < length) {
	        message = GetColorTagByIndex(startIndex + lastLength) + text.Substring(lastLength, length - lastLength);

	        SetLabelChildInfo(rowIndex, columnIndex, font, message, fontSize, color, messageList, 0f);
	        columnIndex++;
	    }
	}
	/// <summary>
	/// Accepts exactly '[', six hex digits in either case, and ']'. For example, "[FF8800]" passes
	/// and "[FF88G0]" fails.
	/// </summary>
	public bool IsColorStr(string str) {
		if (8 != str.Length) {
			return false;
		}
		if ('[' != str[0] || ']' != str[7]) {
			return false;
		}
		for (int i = 1; i < 7; ++i) {
			int c = str[i];
			if ((c < 48) || (c > 57)) {
				if ((c < 65) || (c > 70))  {
					if ((c < 97) || (c > 102)) {
						return false;
					}
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Scans backwards from lastIndex in the full text. Each "[-]" cancels the next opening tag
	/// found further back, and the first tag that is not cancelled gives the colour, keeping the
	/// alpha of color. For text "[ff0000]ab[-]c", index 9 ('b') gives red, while index 13 ('c')
	/// gives color.
	/// </summary>
	private Color GetDefalutColorByIndex(int lastIndex) {
        if (!supportEncoding) {
            return color;
        }
        Color result = color;
        
        int closed = 0;
        int currIndex = lastIndex;
        while (currIndex >= 0) {
            char c = text[currIndex];
            if (c == ']' && (currIndex - 2) >= 0) {
	            if (text[currIndex - 1] == '-' && text[currIndex - 2] == '[') {
	                currIndex -= 3;
	                closed++;
	                continue;
	            } else if ((currIndex - 7) >= 0 && text[currIndex - 7] == '[') {
	                string subString = text.Substring(currIndex - 7, 8);
	                if (IsColorStr(subString)) {
	                    if (closed > 0) {
	                        closed--;
	                    } else {
	                        result = NGUIText.ParseColor(subString, 1);
	                        result.a = color.a;
	                        return result;
	                    }
	                    currIndex -= 8;
	                    continue;
	                }
	            }
	        }
	        
            currIndex--;
        }
	    return result;
	}
	/// <summary>
	/// Builds the prefix of colour tags still open at lastIndex, with the outermost first. For
	/// example, in "[ff0000]ab[00ff00]cd", index 18 ('c') gives "[ff0000][00ff00]".
	/// </summary>
	private string GetColorTagByIndex(int lastIndex) {
        if (!supportEncoding) {
            return string.Empty;
        }
        
        string result = string.Empty;
        
        // Forward pass: counts the closers after lastIndex that do not pair with an opening tag
        // that also lies after lastIndex. inCloseTag tracks only one pending opener.
        int colseCount = 0;
        bool inCloseTag = false;
        int length = text.Length;
        int nextIndex = lastIndex;
        while (nextIndex < length) {
            if (text[nextIndex] == '[' && nextIndex + 2 < length) {
                if(text[nextIndex + 1] == '-' && text[nextIndex + 2] == ']') {
                    nextIndex += 3;
                    if (inCloseTag) {
                        inCloseTag = false;
                    } else {
                        colseCount++;
                    }
                    continue;
                } else if(nextIndex + 7 < length && text[nextIndex + 7] == ']') {
                    string subString = text.Substring(nextIndex, 8);
                    if(IsColorStr(subString)) {
                        nextIndex += 8;
                        inCloseTag = true;
                        continue;
                    }
                }
            }
            nextIndex++;
        }
        
        // Backward pass: like GetDefalutColorByIndex, but it collects every uncancelled opening
        // tag instead of stopping at the first.
        int openCount = 0;
        int closed = 0;
        int currIndex = lastIndex;
        while (currIndex >= 0) {
            char c = text[currIndex];
            if (c == ']' && (currIndex - 2) >= 0) {
	            if (text[currIndex - 1] == '-' && text[currIndex - 2] == '[') {
	                currIndex -= 3;
	                closed++;
	                continue;
	            } else if ((currIndex - 7) >= 0 && text[currIndex - 7] == '[') {
	                string subString = text.Substring(currIndex - 7, 8);
	                if (IsColorStr(subString)) {
	                    if (closed > 0) {
	                        closed--;
	                    } else {
	                        // Prepending keeps document order, so the outer colour comes before
	                        // the inner one.
	                        result = subString + result;
	                        if (openCount > colseCount) {
	                            break;
	                        }
	                    }
	                    currIndex -= 8;
	                    continue;
	                }
	            }
	        }
	        
            currIndex--;
        }
        return result;
	}
	/// <summary>
	/// True when something remains after removing "[-]" and every '[' plus any six characters plus
	/// ']'. For example, "[ff0000][-]" gives false.
	/// </summary>
	private bool IsValidText(string text) {
		text = text.Replace("[-]", string.Empty);
		text = Regex.Replace(text, @"\[.{6}\]", string.Empty);
		return text.Length > 0 ? true : false;
	}
	/// <summary>
	/// Sums the measured width of columns 0..columnIndex in a row; labels are measured with the
	/// font, sprites by stored size or actual widget width. Returns 0 for a row not made yet.
	/// </summary>
	private float GetPreWidth(int rowIndex, int columnIndex) {
		float prevWidth = 0;
		if (widgetInfos.Count <= rowIndex) {
			return 0;
		}
		if (widgetInfos[rowIndex].Count > 0) {
		    for (int i = 0; i <= columnIndex; ++i) {
		        if (i < widgetInfos[rowIndex].Count) {
					WidgetInfo widget = widgetInfos[rowIndex][i];
					if (null != widget) {
					    if (widget is LabelInfo) {
							LabelInfo labelInfo = widget as LabelInfo;
					        int fontSize = FontSize;
					        Vector3 size = new Vector3(fontSize / FontSize, fontSize / FontSize, 1);
					        Vector2 measurementSize = labelInfo.font.CalculatePrintedSize(labelInfo.text, customNewLine, supportEncoding, UIFont.SymbolStyle.None, lineWidth, spacX, spacY, FontSize);
					        prevWidth += measurementSize.x;
					    } else if (widget is SpriteInfo) {
							if(null != widget.widget) {
								if (!isShowActualSize) {
					            	prevWidth += widget.size.x;
								} else {
					                prevWidth += widget.widget.width;
								}
							}
					    }
					    if (i < columnIndex-1) {
					        prevWidth += spacX;
					    }
					}
		        }
		    }
		}
        return prevWidth;
	}
	/// <summary>
	/// Fills the fields shared by label and sprite entries and updates the row's metadata in
	/// rowColumnInfo.
	/// </summary>
	void SetWidgetBaseInfo(WidgetType type, int rowIndex, int columnIndex, Vector3 size, Color color, List<Message> messageList, float chatLine) {
	    WidgetInfo info = widgetInfos[rowIndex][columnIndex];
	    info.type = type;
	    info.rowIndex = rowIndex;
	    info.columnIndex = columnIndex;
	    info.size = size;
	    info.color = color;
	    info.messageList = messageList;
	    // Creates any missing rows up to rowIndex, each seeded from this entry's size.
	    while (rowColumnInfo.Count <= rowIndex) {
	        LineInfo lineInfo = new LineInfo();
	        lineInfo.columnCount = 1;
	        lineInfo.lineHeight = size.y;
	        lineInfo.minWidth = size.x;
	        rowColumnInfo.Add(lineInfo);
	    }
	    // The last write defines the column count, so entries in a row must be written in
	    // increasing column order, or CheckObj drops later columns.
	    rowColumnInfo[rowIndex].columnCount = columnIndex + 1;
	    if (size.y > rowColumnInfo[rowIndex].lineHeight) {
	        rowColumnInfo[rowIndex].lineHeight = size.y;
	    }
	    // minWidth ends up holding the largest entry width in the row.
	    if (size.x > rowColumnInfo[rowIndex].minWidth) {
	        rowColumnInfo[rowIndex].minWidth = size.x;
	    }
  
	}
	/// <summary>
	/// Writes a label entry into the given slot, growing the lists as needed; chatLine is kept as
	/// lineWith for history-chat sizing.
	/// </summary>
	void SetLabelChildInfo(int rowIndex, int columnIndex, UIFont font, string text, Vector3 fontSize, Color color, List<Message> messageList, float chatLine) {
	    // Adds at most one row and one column, so rowIndex and columnIndex may be at most one past
	    // the current ends.
	    if (widgetInfos.Count <= rowIndex) {
	        widgetInfos.Add(new List<WidgetInfo>());
	    }
	    if (widgetInfos[rowIndex].Count <= columnIndex) {
	        widgetInfos[rowIndex].Add(new LabelInfo());
	    }
	    LabelInfo info = null;
	    WidgetInfo widgetInfo = widgetInfos[rowIndex][columnIndex];
	    if (widgetInfo is LabelInfo) {
	        info = widgetInfo as LabelInfo;
	    } else {
	        // A sprite entry in this slot is replaced, and its widget reference goes with it.
	        // CheckObj later finds the old child by name and destroys it because the type differs.
	        widgetInfos[rowIndex].RemoveAt(columnIndex);
	        widgetInfos[rowIndex].Insert(columnIndex, new LabelInfo());
	        info = widgetInfos[rowIndex][columnIndex] as LabelInfo;
	    }
	    info.text = text;
	    info.font = font;
	    info.lineWith = chatLine;
	    SetWidgetBaseInfo(WidgetType.UILabel, rowIndex, columnIndex, fontSize, color, messageList, chatLine);
	}
	/// <summary>
	/// Sprite counterpart of SetLabelChildInfo, with the same slot-growing and type-replacement
	/// rules.
	/// </summary>
	void SetSpriteChildInfo(int rowIndex, int columnIndex, UIAtlas atlas, string spriteName, Vector3 spriteSize, Color color, bool aniamtion, int animationFps, string animationPrefix, List<Message> messageList) {
	    if (widgetInfos.Count <= rowIndex) {
	        widgetInfos.Add(new List<WidgetInfo>());
	    }
	    if (widgetInfos[rowIndex].Count <= columnIndex) {
	        widgetInfos[rowIndex].Add(new SpriteInfo());
	    }
	    SpriteInfo info = null;
	    WidgetInfo widgetInfo = widgetInfos[rowIndex][columnIndex];
	    if (widgetInfo is SpriteInfo) {
	        info = widgetInfo as SpriteInfo;
	    } else {
	        widgetInfos[rowIndex].RemoveAt(columnIndex);
	        widgetInfos[rowIndex].Insert(columnIndex, new SpriteInfo());
	        info = widgetInfos[rowIndex][columnIndex] as SpriteInfo;
	    }
	    info.atlas = atlas;
	    info.spriteName = spriteName;
	    info.animation = aniamtion;
	    info.animationFps = animationFps;
	    info.animationPrefix = animationPrefix;
	    SetWidgetBaseInfo(WidgetType.UISprite, rowIndex, columnIndex, spriteSize, color, messageList, 0f);
	}
	/// <summary>
	/// Makes the child GameObjects match the entries. It destroys widgets of rows and columns
	/// beyond rowColumnInfo, creates or reuses widgets for the rest, copies settings onto them,
	/// syncs their message components, and finally destroys any stray child.
	/// </summary>
	private void CheckObj() {
		// Width from the most recent history-chat label. It carries over to later labels in the
		// loop and stays 0 if no such label set it.
		int fixedwidth = 0;
	    int i = 0;
	    while (i < widgetInfos.Count) {
	        bool isCleared = false;
	        // Rows beyond the latest pass are emptied here and then removed after the inner loop.
	        if (i >= rowColumnInfo.Count) {
	            isCleared = true;
	        }
	        
		    int j = 0;
		    while (j < widgetInfos[i].Count) {
		        bool isRemoved = false;
		        if (!isCleared) {
		            if (j >= rowColumnInfo[i].columnCount) {
		                isRemoved = true;
		            }
		        }
		        
		        WidgetInfo widgetInfo = widgetInfos[i][j];
		        UIWidget widget = widgetInfo.widget;
		        // After RemoveAt, the next entry shifts into index j, so j is not advanced.
		        if (isCleared || isRemoved) {
		            if (null != widget) {
		                widget.cachedTransform.parent = null;
		                UnityEngine.Object.DestroyImmediate(widget.gameObject);
		            }
		            widgetInfos[i].RemoveAt(j);
		        } else {
		            if (null == widget) {
						bool differentType = false;
						// Children are named by row and column, so a rebuild can find and reuse
						// the object that held the same slot before.
						string childName = "Child_" + widgetInfo.rowIndex + "_" + widgetInfo.columnIndex;
		                // Reuse old widget for performance
		                Transform preTrans = transform.FindChild(childName);
		                if (null != preTrans) {
							widget = preTrans.GetComponent<UIWidget>();
							// Relies on WidgetType names equalling the NGUI class names, so
							// "UILabel" matches a UILabel component.
							if (widget.GetType().Name != widgetInfo.type.ToString()) {
			                    widget.cachedTransform.parent = null;
			                    UnityEngine.Object.DestroyImmediate(widget.gameObject);
								differentType = true;
							}
		                }
		                
		                // Add new widget by append
		                if (null == widget || differentType) {
			                if (WidgetType.UILabel == widgetInfo.type) {
			                    widget = NGUITools.AddWidget<UILabel>(gameObject);
			                } else {
			                    widget = NGUITools.AddWidget<UISprite>(gameObject);
			                }
			                GameObject c = widget.gameObject;
			                c.name = childName;
							// New children copy the snapshotted static flag and tag; later changes
							// reach them through UpdateStatic and UpdateTag.
							c.isStatic = preIsStatic;
							c.tag = preTag;
		                }
		                widgetInfos[i][j].widget = widget;
		            }
	            
	            
		            if (WidgetType.UILabel == widgetInfo.type) {
		                LabelInfo labelInfo = widgetInfo as LabelInfo;
		                UILabel labelWidget = widget as UILabel;
		                labelWidget.bitmapFont = labelInfo.font;
		                labelWidget.text = labelInfo.text;
						// A history-chat label with a recorded width is sized to that width minus
						// its current x position; one without a recorded width resizes freely.
						if (isHistoryChat) {
							if(labelInfo.lineWith == 0) {
								labelWidget.overflowMethod = UILabel.Overflow.ResizeFreely;
							} else {
                                labelInfo.lineWith = labelInfo.lineWith - labelWidget.transform.localPosition.x;
								labelWidget.overflowMethod = UILabel.Overflow.ShrinkContent;
							}
							fixedwidth = (int)labelInfo.lineWith;
                            labelWidget.width = (int)(labelInfo.lineWith - labelWidget.transform.localPosition.x);
		            	}
                        // Every label becomes single-line at FontSize with free resizing. The
                        // tag-parsed size affects only layout, not the label's own font size.
                        labelWidget.maxLineCount = 0;
		                labelWidget.multiLine = false;
		                Vector2 lablePrintedSize = labelWidget.localSize;
		                labelWidget.fontSize = FontSize;
		                labelWidget.overflowMethod = UILabel.Overflow.ResizeFreely;
		                labelWidget.width = FontSize;
		                labelWidget.height = FontSize;
		                labelWidget.supportEncoding = supportEncoding;
		                labelWidget.effectColor = effectColor;
                        labelWidget.effectStyle = effectStyle;
		            } else {
		                SpriteInfo spriteInfo = widgetInfo as SpriteInfo;
		                UISprite spriteWidget = widget as UISprite;
		                spriteWidget.atlas = spriteInfo.atlas;
		                spriteWidget.spriteName = spriteInfo.spriteName;
						// Example: a stored size of 64x32 with FontSize 16 gives a sprite 32 wide
						// and 16 high.
						if (!isShowActualSize) {
							float ratio = (widgetInfo.size.x / widgetInfo.size.y);
		                	spriteWidget.width = (int)(FontSize * ratio);
		                	spriteWidget.height = FontSize;
						} else {
		             		Vector2 defaultSize = GetSpriteDefaultSize(spriteWidget.atlas, spriteWidget.spriteName);
							spriteWidget.width = (int)defaultSize.x;
							spriteWidget.height = (int)defaultSize.y;
						}
		                // The animation component is added on first use and reused afterwards.
		                if (spriteInfo.animation) {
		                    UISpriteAnimation spriteAnimation = spriteWidget.GetComponent<UISpriteAnimation>();
		                    if (null == spriteAnimation) {
		                        spriteAnimation = spriteWidget.gameObject.AddComponent<UISpriteAnimation>();
		                    }
		    	            spriteAnimation.framesPerSecond = spriteInfo.animationFps;
		    	            spriteAnimation.namePrefix = spriteInfo.animationPrefix;
		                }
		            }
	                widget.depth = depth;
	                widget.color = widgetInfo.color;
	                // TopLeft pivot is what UpdatePosition assumes when it places children by
	                // their top-left corner.
	                widget.pivot = UIWidget.Pivot.TopLeft;
	                widget.transform.localRotation = Quaternion.identity;
	                widget.transform.localScale = Vector3.one;
					// Labels end with width fixedwidth, which is 0 unless a history-chat label
					// earlier in the loop set it.
					if(widget is UILabel) {
						widget.width = fixedwidth;
					}
	            
		            bool hasMessage = false;
		            if (null != widgetInfo.messageList && widgetInfo.messageList.Count > 0) {
		                hasMessage = true;
		            }
		            BoxCollider boxCollider = widget.GetComponent<BoxCollider>();
		            UIButtonMessage[] messages = widget.GetComponents<UIButtonMessage>();
	                UIParameter[] parameters = widget.GetComponents<UIParameter>();
		            if (hasMessage) {
		                if (null == boxCollider) {
		                    NGUITools.AddWidgetCollider(widget.gameObject);
		                }
		                for (int n = 0; n < widgetInfo.messageList.Count; n++) {
		                    Message message = widgetInfo.messageList[n];
		                    UIButtonMessage component = null;
		                    // Existing UIButtonMessage and UIParameter components are paired with
		                    // messages by position, and missing ones are added. UIParameter
		                    // carries the string parameters for the same function name.
		                    if (null != messages && n < messages.Length) {
		                        component = messages[n];
		                    }
		                    if (null == component) {
		                        component = widget.gameObject.AddComponent<UIButtonMessage>();
		                    }
		                    if (null != massageTarget) {
		                        component.target = massageTarget;
		                    } else {
		                        component.target = this.gameObject;
		                    }
		                    component.trigger = message.trigger;
		                    component.functionName = message.functionName;
	                        
	                        UIParameter parameter = null;
	                        if (null != parameters && n < parameters.Length) {
	                            parameter = parameters[n];
	                        }
	                        if (null == parameter) {
	                            parameter = widget.gameObject.AddComponent<UIParameter>();
	                        }
	                        parameter.functionName = message.functionName;
		                    parameter.parameter = message.parameters;
		                }
		            } else {
		                // Without messages, the collider and all message and parameter components
		                // are removed.
		                if (null != boxCollider) {
		                    Destroy(boxCollider);
		                }
		                for (int n = 0; n < messages.Length; n++) {
		                    Destroy(messages[n]);
		                }
		                for (int n = 0; n < parameters.Length; ++n) {
		                    Destroy(parameters[n]);
		                }
		            }
		            
		            j++;
		       }
	        }
	        // A cleared row is removed, so i now points at the next row.
	        if (isCleared) {
	            widgetInfos.RemoveAt(i);
	        } else {
	            i++;
	        }
	    }
	    
	    
	    // Sweeps direct children: each child whose UIWidget is not referenced by any entry is
	    // detached and destroyed, and k only advances past kept children.
	    int k = 0;
	    while (k < transform.childCount) {
	        UIWidget child = transform.GetChild(k).GetComponent<UIWidget>();
	        bool hasFound = false;
		    for (int row = 0; row < widgetInfos.Count; ++row) {
			    for (int column = 0; column < widgetInfos[row].Count; ++column) {
			        if (widgetInfos[row][column].widget == child) {
	                    hasFound = true;
			        }
			    }
	        }
	        if(!hasFound) {
                child.cachedTransform.parent = null;
                UnityEngine.Object.DestroyImmediate(child.gameObject);
	        } else {
	            k++;
	        }
	    }
	}
	/// <summary>
	/// Places children from the block's top-left corner, derived from the pivot. For example,
	/// Center with a 100x40 pixel block starts at (-50, 20).
	/// </summary>
	private void UpdatePosition() {
	    Vector3 startPosition = Vector3.zero;
	    float halfWidth = (relativeSize.x * transform.localScale.x) * 0.5f;
	    float halfHeight = (relativeSize.y * transform.localScale.y) * 0.5f;
	    switch (pivot) {
	        case UIWidget.Pivot.Bottom: // Bottom
	            startPosition += new Vector3(-halfWidth, 2 * halfHeight, 0);
	            break;
	        case UIWidget.Pivot.BottomLeft: // BottomLeft
	            startPosition += new Vector3(0, 2 * halfHeight, 0);
	            break;
	        case UIWidget.Pivot.BottomRight: // BottomRight
	            startPosition += new Vector3(-2 * halfWidth, 2 * halfHeight, 0);
	            break;
	        case UIWidget.Pivot.Center: // Center
	            startPosition += new Vector3(-halfWidth, halfHeight, 0);
	            break;
	        case UIWidget.Pivot.Left: // Left
	            startPosition += new Vector3(0, halfHeight, 0);
	            break;
	        case UIWidget.Pivot.Right: // Right
	            startPosition += new Vector3(-2 * halfWidth, halfHeight, 0);
	            break;
	        case UIWidget.Pivot.Top: // Top
	            startPosition += new Vector3(-halfWidth, 0, 0);
	            break;
	        case UIWidget.Pivot.TopLeft: // TopLeft
	            startPosition += Vector3.zero;
	            break;
	        case UIWidget.Pivot.TopRight: // TopRight
	            startPosition += new Vector3(-2 * halfWidth, 0, 0);
	            break;
	        default:
	            break;
	    }
		float localX = 0f;
	    float localY = 0f;
	    float localZ = 0f;
	    UIWidget preWidget = null;
	    for (int i = 0; i < widgetInfos.Count; i++) {
	        if (0 == i) {
	            localY = startPosition.y;
	        } else {
	            // Each row starts 1 unit below the bottom of the previous row's first widget,
	            // which must already have been placed in this pass.
	            preWidget = widgetInfos[i-1][0].widget;
	            localY = preWidget.transform.localPosition.y - 1 - preWidget.height;
	        }
	        for (int j = 0; j < widgetInfos[i].Count; j++) {
	            if (0 == j) {
	                localX = startPosition.x;
	            } else {
	                // When the row starts with a label, x is the row's first widget x plus the
	                // measured width of columns 0..j-1. When it starts with a sprite, x follows
	                // the previous sprite's right edge, or the first widget's right edge if the
	                // previous column is not a sprite.
	                preWidget = widgetInfos[i][0].widget;
					float scalx = preWidget.transform.localScale.x;
	                if (preWidget is UILabel) {
						scalx = GetPreWidth(i, j-1);
	                    localX = preWidget.transform.localPosition.x + 1 * scalx;
	                } else {
						if (widgetInfos[i][j - 1].widget is UISprite) {
		                    preWidget = widgetInfos[i][j - 1].widget;
						}
	                    localX = preWidget.transform.localPosition.x + preWidget.width;
	                }
	            }
	            // Room left in the row below an item. Subtracting it drops shorter items to the
	            // row bottom, and centerAlign halves it. Example: line height 32 and item height
	            // 16 give 16, or 8 when centred.
	            float localOffetY = rowColumnInfo[i].lineHeight - widgetInfos[i][j].size.y;
				if (centerAlign) {
					localOffetY *= 0.5f;
				}
	            if (i > 0) {
	                localOffetY += spacY;
	            }
	            UIWidget curWidget = widgetInfos[i][j].widget;
	            // spacX is added to every column, including the first.
	            curWidget.transform.localPosition = new Vector3(localX + spacX, localY - localOffetY, startPosition.z);
	        }
	    }
	}
	/// <summary>
	/// Copies depth onto every widget; the entries must already have widgets, so this must run
	/// after CheckObj.
	/// </summary>
	public void UpdateDepth() {
        for (int i = 0; i < widgetInfos.Count; ++i) {
		    for (int j = 0; j < widgetInfos[i].Count; ++j) {
		        UIWidget widget = widgetInfos[i][j].widget;
		        widget.depth = depth;
		    }
        }
	}
	/// <summary>
	/// Order: empty name gives defaultFont, then a fontList match by asset name, then
	/// customGetFont, then defaultFont.
	/// </summary>
	private UIFont GetFontAsset(string fontName) {
	    if (string.IsNullOrEmpty(fontName)) {
	        return defaultFont;
	    }
	    
        foreach (var font in fontList) {
	        if (null != font && font.name == fontName) {
	            return font;
	        }
        }
	    if (null != customGetFont) {
	        UIFont font = customGetFont(fontName);
	        if (null != font) {
	            return font;
	        }
	    }
	    return defaultFont;
	}
	/// <summary>
	/// Same search order as GetFontAsset, using atlasList and customGetAtlas.
	/// </summary>
	private UIAtlas GetAtlasAsset(string atlasName) {
	    if (string.IsNullOrEmpty(atlasName)) {
	        return defaultAtlas;
	    }
	    
        foreach (var atlas in atlasList) {
	        if (null != atlas && atlas.name == atlasName) {
	            return atlas;
	        }
        }
	    if (null != customGetAtlas) {
	        UIAtlas atlas = customGetAtlas(atlasName);
	        if (null != atlas) {
	            return atlas;
	        }
	    }
	    return defaultAtlas;
	}
	/// <summary>
	/// Splits at the last '/'. For example, "ui/icons/star" gives atlas "ui/icons" and sprite
	/// "star"; a path without a slash gives an empty atlas name.
	/// </summary>
	private void GetAtlasAndSprite(string spritePath, out string atlasName,out string spriteName) {
		atlasName = string.Empty;
		spriteName = string.Empty;
		if (spritePath.Length > 0) {
			if (spritePath.Contains("/")) {
				string[] stringArray = spritePath.Split(new char[1] { '/' } );
				spriteName = stringArray[stringArray.Length - 1];
				atlasName = spritePath.Substring(0, spritePath.Length - spriteName.Length - 1);
			} else {
				spriteName = spritePath;
			}
		}
	}
	/// <summary>
	/// Rounds x and y to whole units and z up, so the block sits on whole pixels.
	/// </summary>
	public void MakePositionPerfect() {
        CheckSpacX();
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		pos.z = Mathf.CeilToInt(pos.z);
		transform.localPosition = pos;
	}
	/// <summary>
	/// Rewrites every font tag's size part to FontSize square, so "{Font(20,20):big}" becomes
	/// "{Font(16,16):big}" with FontSize 16, and then rebuilds.
	/// </summary>
	public void MakePixelPerfect() {
        CheckSpacX();
	    string r = "{Font([^:{}]*):([^{}]*)}";
	    MatchCollection mc = Regex.Matches(text, r, RegexOptions.IgnoreCase);
	    for (int i = 0; i < mc.Count; i++) {
	        // Matching again on each pass is needed because every rewrite shifts the indexes of
	        // later tags.
	        mc = Regex.Matches(text, r, RegexOptions.IgnoreCase);
	        Match m = mc[i];
	        int fontSize = FontSize;
	        // Offset 5 skips "{Font", so the removal covers exactly group 1. Each assignment to
	        // text rebuilds the layout at once.
	        text = text.Remove(m.Index + 5, m.Groups[1].Length);
	        text = text.Insert(m.Index + 5, "(" + fontSize + "," + fontSize + ")");
	    }
        r = @"{Texture\(([0-9]{0,5}),([0-9]{0,5})(.*)\):([^{}]*)}";
	    mc = Regex.Matches(text, r, RegexOptions.IgnoreCase);
	    for (int i = 0; i < mc.Count; i++) {
	        mc = Regex.Matches(text, r, RegexOptions.IgnoreCase);
	        Match m = mc[i];
			string atlasName = string.Empty;
			string spriteName = string.Empty;
	        GetAtlasAndSprite(m.Groups[4].Value, out atlasName, out spriteName);
	        UIAtlas atlas = GetAtlasAsset(atlasName);
	        Vector2 defaultSize = new Vector2(FontSize, FontSize);
	        if (null != atlas) {
	            defaultSize = GetSpriteDefaultSize(atlas, spriteName);
	        }
	    }
	    UpdateInfo();
	}
	/// <summary>
	/// Returns the named sprite's size, or the first sprite's size when the name is missing or not
	/// found. FontSize square is returned when the atlas is null or empty, or when isShowActualSize
	/// is off.
	/// </summary>
	private Vector2 GetSpriteDefaultSize(UIAtlas atlas, string spriteName) {
	    if (null == atlas) {
	        return new Vector2(FontSize, FontSize);
	    }
	    UISpriteData data = null;
	    if (!string.IsNullOrEmpty(spriteName)) {
	        data = atlas.GetSprites(spriteName);
	    }
	    if (null == data && atlas.spriteList.Count > 0) {
	        data = atlas.spriteList[0];
	    }
	    if (null == data || !isShowActualSize) {
	        return new Vector2(FontSize, FontSize);
	    }
	    return new Vector2(data.width, data.height);
	}
	/// <summary>
	/// The result is a Vector2, so a caller storing it in a Vector3 gets z = 0. The fontSize
	/// fallback applies only when even defaultAtlas is null.
	/// </summary>
	public Vector2 GetSpriteDefaultPrintSize(string atlasPath, Vector2 fontSize) {
		string atlasName = string.Empty;
		string spriteName = string.Empty;
		GetAtlasAndSprite(atlasPath, out atlasName, out spriteName);
		UIAtlas atlas = GetAtlasAsset(atlasName);
		if (null != atlas) {
			return GetSpriteDefaultSize(atlas, spriteName);
		}
		return fontSize;
	}
	void OnEnable() {
		CheckChildrenVisible();
	}
	void OnDisable() {
		CheckChildrenVisible();
	}
	/// <summary>
	/// Children are shown only while the object is active and this component is enabled, and are
	/// hidden otherwise.
	/// </summary>
	void CheckChildrenVisible() {
		bool visible = gameObject.active && enabled;
		for (int i = 0; i < widgetInfos.Count; ++i) {
		    for (int j = 0; j < widgetInfos[i].Count; ++j) {
		        UIWidget widget = widgetInfos[i][j].widget;
		        if (null != widget) {
		            widget.gameObject.SetActive(visible);
		        }
		    }
		}
	}
	/// <summary>
	/// Records the new static flag and pushes it to every child; UpdateTag and UpdateLayer do the
	/// same for tag and layer.
	/// </summary>
	void UpdateStatic() {
		preIsStatic = gameObject.isStatic;
		for (int i = 0; i < widgetInfos.Count; ++i) {
		    for (int j = 0; j < widgetInfos[i].Count; ++j) {
		        UIWidget widget = widgetInfos[i][j].widget;
		        if (null != widget) {
		            widget.gameObject.isStatic = preIsStatic;
		        }
		    }
		}
	}
	void UpdateTag() {
		preTag = gameObject.tag;
		for (int i = 0; i < widgetInfos.Count; ++i) {
		    for (int j = 0; j < widgetInfos[i].Count; ++j) {
		        UIWidget widget = widgetInfos[i][j].widget;
		        if (null != widget) {
		            widget.gameObject.tag = preTag;
		        }
		    }
		}
	}
	void UpdateLayer() {
		preLayer = gameObject.layer;
		for (int i = 0; i < widgetInfos.Count; ++i) {
		    for (int j = 0; j < widgetInfos[i].Count; ++j) {
		        UIWidget widget = widgetInfos[i][j].widget;
		        if (null != widget) {
		            widget.gameObject.layer = preLayer;
		        }
		    }
		}
	}
	/// <summary>
	/// Runs when there is no default font. It destroys every child widget and empties both lists,
	/// so the next rebuild starts from scratch.
	/// </summary>
	private void Reset() {
		for (int i = 0; i < widgetInfos.Count; ++i) {
		    for (int j = 0; j < widgetInfos[i].Count; ++j) {
		        UIWidget widget = widgetInfos[i][j].widget;
		        if (null != widget) {
		            Destroy(widget.gameObject);
		        }
		    }
		}
		rowColumnInfo.Clear();
		widgetInfos.Clear();
	}
	/// <summary>
	/// Adds a collider to every existing child; DeleteCollider removes them again.
	/// </summary>
	public void AddCollider() {
	    for (int i = 0; i < widgetInfos.Count; ++i) {
	        for (int j = 0; j < widgetInfos[i].Count; ++j) {
	            AddColliderForChild(i, j);
	        }
	    }
	}
	public void DeleteCollider() {
	    for (int i = 0; i < widgetInfos.Count; ++i) {
	        for (int j = 0; j < widgetInfos[i].Count; ++j) {
	            UIWidget widget = widgetInfos[i][j].widget;
	            if (null != widget) {
	                Destroy(widget.gameObject.GetComponent<BoxCollider>());
	            }
	        }
	    }
	}
	/// <summary>
	/// Out-of-range indexes and slots without widgets are ignored.
	/// </summary>
	public void AddColliderForChild(int rowIndex, int columnIndex) {
	    if (rowIndex < widgetInfos.Count && columnIndex < widgetInfos[rowIndex].Count) {
	        UIWidget widget = widgetInfos[rowIndex][columnIndex].widget;
	        if (null != widget) {
	            NGUITools.AddWidgetCollider(widget.gameObject);
	        }
	    }
	}
	public void DeleteColliderForChild(int rowIndex, int columnIndex) {
	    if (rowIndex < widgetInfos.Count && columnIndex < widgetInfos[rowIndex].Count) {
	        UIWidget widget = widgetInfos[rowIndex][columnIndex].widget;
	        if (null != widget) {
	            Destroy(widget.gameObject.GetComponent<BoxCollider>());
	        }
	    }
	}
	/// <summary>
	/// True when any label entry uses this font; IsAtlasUsed does the same for sprite atlases.
	/// </summary>
	public bool IsFontUsed(UIFont font) {
	    for (int i = 0; i < widgetInfos.Count; ++i) {
	        for (int j = 0; j < widgetInfos[i].Count; ++j) {
	            WidgetInfo widgetInfo = widgetInfos[i][j];
	            if (null != widgetInfo) {
	                if (widgetInfo is LabelInfo) {
	                    LabelInfo labelInfo = widgetInfo as LabelInfo;
	                    if (labelInfo.font == font) {
	                        return true;
	                    }
	                }
	            }
	        }
	    }
	    return false;
	}
	public bool IsAtlasUsed(UIAtlas atlas) {
	    for (int i = 0; i < widgetInfos.Count; ++i) {
	        for (int j = 0; j < widgetInfos[i].Count; ++j) {
	            WidgetInfo widgetInfo = widgetInfos[i][j];
	            if (null != widgetInfo) {
	                if (widgetInfo is SpriteInfo) {
	                    SpriteInfo spriteInfo = widgetInfo as SpriteInfo;
	                    if (spriteInfo.atlas == atlas) {
	                        return true;
	                    }
	                }
	            }
	        }
	    }
	    return false;
	}
	
	/// <summary>
	/// Animated counter state: oldzhanli is the target value, currzhanli is the value shown, and
	/// changeCount is the signed step per tick.
	/// </summary>
	private int oldzhanli = 0;
	private int currzhanli = 0;
	private int changeCount = 1;
	
	/// <summary>
	/// The first value, or any value while no target is set, is shown at once. Later values animate
	/// in steps of one fortieth of the distance from the previous target, at least 1. Example: from
	/// 1000 to 1400, the step is 10, applied every 0.05 s.
	/// </summary>
	public void SetCombatPowerStr(int newPower) {
	    // Stops any running animation before a new target is set.
	    CancelInvoke("SetCombatPower");
	    
	    if (oldzhanli != 0 && newPower != currzhanli) {
	        changeCount = Mathf.Abs(newPower - oldzhanli) / 40;
	        if (changeCount < 1) {
	            changeCount = 1;
	        }
	        changeCount = (newPower - oldzhanli < 0) ? -changeCount : changeCount;
	        oldzhanli = newPower;
	        InvokeRepeating("SetCombatPower", 0f, 0.05f);
	    } else if (newPower != currzhanli) {
	        currzhanli = newPower;
	        oldzhanli = newPower;
	        SetZhanLi(newPower.ToString());
	    }
	}
	
	private void SetCombatPower() {
	    if (gameObject.activeSelf) {
	        if (oldzhanli != currzhanli) {
	            // Moves one step toward the target and clamps so the value never overshoots it.
	            currzhanli = (changeCount > 0) ? ((currzhanli + changeCount > oldzhanli) ? oldzhanli : (currzhanli + changeCount)) : ((currzhanli + changeCount < oldzhanli) ? oldzhanli : (currzhanli + changeCount));
	            SetZhanLi(currzhanli.ToString());
	        } else {
	            CancelInvoke("SetCombatPower");
	        }
	    } else {
	        // On an inactive object, the shown value jumps to the target and the animation stops.
	        currzhanli = oldzhanli;
	        CancelInvoke("SetCombatPower");
	    }
	}
	
	/// <summary>
	/// Turns each character into a texture tag whose sprite name is a fixed prefix plus that
	/// character; "305" gives three tags. The lowercase "texture" still matches because the tag
	/// regex ignores case.
	/// </summary>
	private void SetZhanLi(string zhanliText) {
	    if (gameObject.activeSelf && zhanliText.Length > 0) {
	        enabled = true;
	        string resultStr = string.Empty;
	        for (int i = 0; i < zhanliText.Length; i++) {
	            resultStr += "{texture:战力数字-" + zhanliText[i] + "}";
	        }
	        text = resultStr;
	    }
	}
    /// <summary>
    /// With the Outline effect, a zero or negative spacX becomes 1, so outlined neighbours get a
    /// gap; a positive value is kept.
    /// </summary>
    public void CheckSpacX() {
        if (effectStyle == UILabel.Effect.Outline) {
            spacX = (spacX > 0) ? spacX : 1;
        }
    }
	
	/// <summary>
	/// The names must match the NGUI widget class names, because CheckObj compares them with
	/// component type names.
	/// </summary>
	public enum WidgetType
	{
	    UILabel,
	    UISprite,
	}
	/// <summary>
	/// One laid-out piece at a row and column; widget stays null until CheckObj creates or reuses
	/// the child.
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
	    /// SetWidgetBaseInfo replaces this list with the one passed in, which may be null.
	    /// </summary>
	    public List<Message> messageList = new List<Message>();
	}
	public class LabelInfo : WidgetInfo
	{
	    public UIFont font;
	    public string text;
	    /// <summary>
	    /// Fixed width recorded for single-line wrapped pieces and used only when isHistoryChat is
	    /// set; 0 means no fixed width.
	    /// </summary>
	    public float lineWith;
	}
	public class SpriteInfo : WidgetInfo
	{
	    public UIAtlas atlas;
	    public string spriteName;
	    public bool animation;
	    public int animationFps;
	    public string animationPrefix;
	}
	/// <summary>
	/// Per-row metadata rebuilt on every pass: the number of columns, the tallest item height, and
	/// the widest item width.
	/// </summary>
	public class LineInfo
	{
	    public int columnCount;
	    public float lineHeight;
	    public float minWidth;
	}
	/// <summary>
	/// One parsed entry of a message span; CheckObj copies it onto a UIButtonMessage and a
	/// UIParameter.
	/// </summary>
	public class Message
	{
	    public UIButtonMessage.Trigger trigger;
	    public string functionName;
	    public List<string> parameters;
	}
	/// <summary>
	/// Lookups consulted by GetFontAsset and GetAtlasAsset after their lists fail; returning null
	/// falls back to the default asset.
	/// </summary>
	public delegate UIFont CustomGetFont(string fontPathName);
	public delegate UIAtlas CustomGetAtlas(string atlasPathName);
	
	public bool showSrcPath = false;
    public string defaultFontSrcPath = string.Empty;
    public string defaultAtlasSrcPath = string.Empty;

    public List<string> fontSrcPathList = new List<string>();
    public List<string> atlasSrcPathList = new List<string>();
    
    public bool packaging;
}
