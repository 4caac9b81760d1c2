// Replacement for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture), atlases and fonts: the
// members the project calls, with sizes from a stand-in glyph metric. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public virtual int width { get { return mWidth; } set { mWidth = value; } }
    public virtual int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public Transform cachedTransform { get { return transform; } }
    public Vector2 localSize { get { return new Vector2(width, height); } }

    /// <summary>Where the widget's origin sits within its rectangle: (0,0) bottom left to (1,1) top right.</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    /// <summary>The rectangle's bottom-left and top-right corners in the widget's local space.</summary>
    public Vector3[] localCorners
    {
        get
        {
            Vector2 o = pivotOffset;
            float x0 = -o.x * width, y0 = -o.y * height;
            return new[] { new Vector3(x0, y0, 0f), new Vector3(x0 + width, y0 + height, 0f) };
        }
    }

    /// <summary>Tells the renderer to rebuild; there is none.</summary>
    public virtual void MarkAsChanged()
    {
    }

    public virtual void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
    public enum TypingCustom { None }

    [SerializeField] string mText = string.Empty;
    public UIFont bitmapFont;
    public Font trueTypeFont;
    public Material material;
    public int fontSize = 16;
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public int maxLineCount;
    public bool supportEncoding = true;
    public Color effectColor = Color.black;
    public Effect effectStyle = Effect.None;

    public string text { get { return mText; } set { mText = value ?? string.Empty; } }

    public Object ambigiousFont
    {
        set
        {
            bitmapFont = value as UIFont;
            trueTypeFont = value as Font;
        }
    }

    public bool multiLine { set { maxLineCount = value ? 0 : 1; } }

    /// <summary>The size of the printed text.</summary>
    public Vector2 pixelSize { get { return UIFont.PrintedSize(supportEncoding ? NGUIText.StripColors(mText) : mText, fontSize, 0, 0); } }

    /// <summary>ResizeFreely makes the label as large as its printed text.</summary>
    public override int width
    {
        get { return overflowMethod == Overflow.ResizeFreely ? Mathf.RoundToInt(pixelSize.x) : mWidth; }
        set { mWidth = value; }
    }

    public override int height
    {
        get { return overflowMethod == Overflow.ResizeFreely ? Mathf.RoundToInt(pixelSize.y) : mHeight; }
        set { mHeight = value; }
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    public float fillAmount = 1f;

    /// <summary>Sizes the sprite to its atlas entry.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData data = atlas != null ? atlas.GetSprites(spriteName) : null;
        if (data != null)
        {
            width = data.width;
            height = data.height;
        }
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    /// <summary>The sprite of that name, or null.</summary>
    public UISpriteData GetSprites(string name)
    {
        return spriteList.Find(s => s.name == name);
    }
}

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle { None, Normal, Colored }

    public int defaultSize = 16;

    /// <summary>Lines split at line breaks (and at the two characters \n when customNewLine) and wrapped at lineWidth.</summary>
    public Vector2 CalculatePrintedSize(string text, bool customNewLine, bool encoding, SymbolStyle symbols, int lineWidth, int spacingX, int spacingY, int size)
    {
        if (customNewLine)
        {
            text = text.Replace("\\n", "\n");
        }
        return PrintedSize(encoding ? NGUIText.StripColors(text) : text, size, spacingX, spacingY, lineWidth);
    }

    internal static Vector2 PrintedSize(string text, int size, int spacingX, int spacingY, int lineWidth = 0)
    {
        float widest = 0f, x = 0f;
        int lines = 1;
        foreach (char ch in text)
        {
            float w = Font.GlyphWidth(ch, size) + spacingX;
            if (ch == '\n' || (lineWidth > 0 && x + w > lineWidth && x > 0f))
            {
                lines++;
                x = 0f;
                if (ch == '\n')
                {
                    continue;
                }
            }
            x += w;
            widest = Mathf.Max(widest, x);
        }
        return new Vector2(widest, lines * size + (lines - 1) * spacingY);
    }
}

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = string.Empty;
    float elapsed;
    int frame;

    /// <summary>Steps the sprite beside it through its atlas's sprites named namePrefix..., in name order, framesPerSecond a second.</summary>
    void Update()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null || sprite.atlas == null || framesPerSecond <= 0)
        {
            return;
        }
        List<string> frames = new List<string>();
        foreach (UISpriteData data in sprite.atlas.spriteList)
        {
            if (data.name.StartsWith(namePrefix, System.StringComparison.Ordinal))
            {
                frames.Add(data.name);
            }
        }
        frames.Sort(string.CompareOrdinal);
        elapsed += Time.deltaTime;
        if (frames.Count == 0 || elapsed < 1f / framesPerSecond)
        {
            return;
        }
        elapsed -= 1f / framesPerSecond;
        sprite.spriteName = frames[frame++ % frames.Count];
    }
}

public class UIPanel : MonoBehaviour
{
    /// <summary>The panel on this object or the nearest parent that has one.</summary>
    public static UIPanel Find(Transform trans)
    {
        return NGUITools.FindInParents<UIPanel>(trans);
    }
}
