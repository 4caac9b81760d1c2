/*
 * Exercises the rich-text widgets UIMix and UIMix2014_8_28 and the countdown UICount. Each case
 * builds them under WorldTest, sets text or counts, steps the engine clock and asserts on the
 * child widgets they generate. Children are found by the name pattern Child_row_column, so every
 * text, size and position check goes through C, L, S and At. The atlases, the two fonts and the
 * error list belong to one test instance. The constructor hooks Application.logMessageReceived and
 * Dispose unhooks it before the base teardown, so cases ending in Assert.Empty(errors) fail on any
 * logged error or exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    /// <summary>Notes the pieces clicked, with their UIParameter.</summary>
    public class RichTextReceiver : MonoBehaviour
    {
        /// <summary>
        /// Each entry is the clicked child's name, a colon, then its UIParameter.parameter values
        /// joined by commas, so "Child_2_0:7,8" means Child_2_0 was clicked with parameters 7 and
        /// 8.
        /// </summary>
        public List<string> got = new List<string>();

        /// <summary>
        /// Reached by name: the Mg tags give "Go" as their second field, and Unity's message
        /// dispatch can call a private method.
        /// </summary>
        void Go(GameObject piece)
        {
            // Expects the clicked piece to carry a UIParameter; the Mg entry's fields from the
            // third on are what end up in its parameter list.
            got.Add(piece.name + ":" + string.Join(",", piece.GetComponent<UIParameter>().parameter));
        }
    }

    public class RichTextTests : WorldTest
    {
        /// <summary>
        /// Two distinct Font instances, so Assert.Same can tell the default font from the one
        /// customGetFont returns for "big".
        /// </summary>
        readonly Font font = new Font();
        readonly Font big = new Font();
        /// <summary>
        /// Holds star (30×24) and run1 and run2 (20×20), which the animated Texture tag named run
        /// cycles through.
        /// </summary>
        readonly UIAtlas icons;
        /// <summary>
        /// Holds ten 20×30 digit sprites, used as the default atlas and by the number displays.
        /// </summary>
        readonly UIAtlas digits;
        readonly List<string> errors = new List<string>();

        public RichTextTests()
        {
            // Sprite data are passed as name, width, height triples.
            icons = Atlas("icons", "star", 30, 24, "run1", 20, 20, "run2", 20, 20);
            digits = Atlas("digits");
            for (int d = 0; d < 10; d++)
            {
                // Each digit sprite's name ends in '-' followed by the digit, the form Shown reads
                // back.
                digits.spriteList.Add(new UISpriteData { name = "n-战力数字-" + d, width = 20, height = 30 });
            }
            // xUnit makes a new instance for each test, so the list starts empty; Dispose must
            // unsubscribe or this instance would keep receiving later logs.
            Application.logMessageReceived += OnLog;
        }

        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            base.Dispose();
        }

        /// <summary>
        /// Only Error and Exception are collected; warnings and plain logs do not fail the
        /// Assert.Empty(errors) checks.
        /// </summary>
        void OnLog(string message, string stack, LogType type) { if (type == LogType.Exception || type == LogType.Error) errors.Add(message); }

        /// <summary>
        /// Precondition: sprites is a sequence of string, int, int triples, and its length is a
        /// multiple of three; the casts and indexing throw otherwise. With no triples, as for
        /// digits, the atlas starts empty.
        /// </summary>
        static UIAtlas Atlas(string name, params object[] sprites)
        {
            UIAtlas atlas = new GameObject(name).AddComponent<UIAtlas>();
            for (int i = 0; i < sprites.Length; i += 3)
            {
                atlas.spriteList.Add(new UISpriteData { name = (string)sprites[i], width = (int)sprites[i + 1], height = (int)sprites[i + 2] });
            }
            return atlas;
        }

        /// <summary>
        /// Shared base for UIMix cases: default font and digit atlas, and a top-left pivot so
        /// positions read as offsets right and down from the origin. The lookups resolve only "big"
        /// and "icons", so any other name falls back. The setup callback runs after these defaults
        /// and can override them.
        /// </summary>
        UIMix Mix(Action<UIMix> setup = null)
        {
            return Make<UIMix>("Mix", null, m =>
            {
                m.defaultFont = font;
                m.defaultAtlas = digits;
                m.pivot = UIWidget.Pivot.TopLeft;
                m.customGetFont = n => n == "big" ? big : null;
                m.customGetAtlas = n => n == "icons" ? icons : null;
                if (setup != null) setup(m);
            });
        }

        /// <summary>
        /// Transform.Find returns null when no piece exists at that slot, so L and S then throw
        /// NullReferenceException rather than failing an assertion.
        /// </summary>
        static Transform C(Component mix, int row, int column) { return mix.transform.Find("Child_" + row + "_" + column); }
        static UILabel L(Component mix, int row, int column) { return C(mix, row, column).GetComponent<UILabel>(); }
        static UISprite S(Component mix, int row, int column) { return C(mix, row, column).GetComponent<UISprite>(); }

        static UIFont UIFontNamed(string name) { return new GameObject(name).AddComponent<UIFont>(); }
        static Vector2 Size(UIWidget w) { return new Vector2(w.width, w.height); }

        /// <summary>
        /// Compares to three decimal places, the precision argument of xUnit's floating-point
        /// Assert.Equal.
        /// </summary>
        static void At(Component mix, int row, int column, float x, float y)
        {
            Vector3 p = C(mix, row, column).localPosition;
            Assert.Equal(x, p.x, 3);
            Assert.Equal(y, p.y, 3);
        }

        /// <summary>The characters the digit sprites show, in child order.</summary>
        static string Shown(Component mix)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Transform child in mix.transform)
            {
                string sprite = child.GetComponent<UISprite>().spriteName;
                // Everything after the last '-' is taken, so a digit sprite gives its digit;
                // children are read in transform order, which the cases expect to be most
                // significant first.
                sb.Append(sprite.Substring(sprite.LastIndexOf('-') + 1));
            }
            return sb.ToString();
        }

        static void Steps(int frames, float dt)
        {
            // Advances the clock by frames × dt in equal ticks, e.g. Steps(10, 0.05f) moves it 0.5
            // s.
            for (int i = 0; i < frames; i++) Engine.Step(dt);
        }

        [Fact]
        public void UIMix_TaggedTextBecomesChildLabelsAndSpritesByRowAndColumn()
        {
            RichTextReceiver target = Make<RichTextReceiver>("Target");
            UIMix mix = Mix(m => m.massageTarget = target.gameObject);
            // The escaped \\n (a backslash and n in the text) and the real newline both break
            // rows, giving row 0 "ab..cd", row 1 "ef..gh" and row 2 link, star, 大. The Mg entry
            // makes "link" clickable with parameters 7 and 8.
            mix.text = "ab[ff0000]cd\\nef[-]gh\n{Mg:OnClick,Go,7,8}link{Mg}{Texture(0,0,5,run):icons/star}{Font(24,24):big}大";

            // Two labels on rows 0 and 1, then three pieces on row 2.
            Assert.Equal(5, mix.transform.childCount);
            Assert.Equal("ab[ff0000]cd", L(mix, 0, 0).text);
            // Four visible glyphs at 8 px each give 32.
            Assert.Equal(32, L(mix, 0, 0).width);                 // tags take no width
            Assert.Equal("[ff0000]ef[-]gh", L(mix, 1, 0).text);    // the open colour goes on
            Assert.Equal("link", L(mix, 2, 0).text);
            Assert.Equal("star", S(mix, 2, 1).spriteName);
            Assert.Equal(new Vector2(30f, 24f), Size(S(mix, 2, 1)));
            Assert.Equal("大", L(mix, 2, 2).text);
            Assert.Same(big, L(mix, 2, 2).trueTypeFont);

            // Row steps fit row height plus one: row 1 starts 16 + 1 = 17 below row 0, and row 2
            // starts 17 further down at -34, where the 24 high star sets its height.
            At(mix, 1, 0, 0f, -17f);
            At(mix, 2, 0, 0f, -42f);     // 8 lower than the 24 high row it sits in
            // x follows the pieces before it: "link" is 32 wide, so the star starts at 32 and the
            // big-font label at 32 + 30 = 62.
            At(mix, 2, 1, 32f, -34f);
            At(mix, 2, 2, 62f, -34f);

            // The collider covers the link label: 32 wide and one 16 px line high.
            Assert.Equal(new Vector3(32f, 16f, 0f), C(mix, 2, 0).GetComponent<BoxCollider>().size);
            // DontRequireReceiver keeps the send from logging an error on pieces without a
            // handler.
            C(mix, 2, 0).gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Assert.Equal(new[] { "Child_2_0:7,8" }, target.got);

            // Frames advance every 1/5 s, so each 0.2 s step moves to the next of run1 and run2.
            Engine.Step(0.2f);                 // 5 frames a second, named run...
            Assert.Equal("run1", S(mix, 2, 1).spriteName);
            Engine.Step(0.2f);
            Assert.Equal("run2", S(mix, 2, 1).spriteName);
            Assert.Empty(errors);
        }

        [Fact]
        public void UIMix_TagParsing_SizesFallbacksAndMessageEntries()
        {
            UIMix mix = Mix(m => m.trueTextureSize = false);
            RichTextReceiver self = mix.gameObject.AddComponent<RichTextReceiver>();

            // An unknown font is the default; a font section that is empty or only colour tags is left out.
            mix.text = "{Font:nosuch}a{Font(24,24):big}[ff0000][-]{Font:big}";
            Assert.Equal(1, mix.transform.childCount);
            Assert.Same(font, L(mix, 0, 0).trueTypeFont);
            // A line height of 16 shows that the big font was not used for the row.
            Assert.Equal(16f, mix.rowColumnInfo[0].lineHeight);

            // Without trueTextureSize the tag's size is laid out; a zero size or an unknown sprite use the atlas.
            mix.text = "a{Texture(10,12):icons/star}{Texture(0,5):icons/run2}{Texture:nosuch/x}{Texture:icons/nosuch}";
            Assert.Equal(new Vector3(10f, 12f, 1f), mix.widgetInfos[0][1].size);
            Assert.Equal(new Vector3(20f, 20f, 0f), mix.widgetInfos[0][2].size);
            // The unknown atlas name falls back to the default digits atlas but keeps the
            // requested sprite name x.
            Assert.Same(digits, S(mix, 0, 3).atlas);
            Assert.Equal("x", S(mix, 0, 3).spriteName);
            Assert.Equal(30, S(mix, 0, 3).height);
            Assert.Equal(new Vector2(30f, 24f), Size(S(mix, 0, 4)));
            // The 16 high label sits 20 − 16 = 4 below the row top.
            Assert.Equal(-4f, C(mix, 0, 0).localPosition.y, 3);   // the 20 high sprites make the row

            // Entries of fewer than two fields are left out; no massageTarget sends to the UIMix itself.
            // A piece tagged OnRelease sends on the release alone.
            mix.text = "{Mg:OnClick|OnClick,Go,a,b}x{Mg}y{Mg:OnRelease,Go,c}z{Mg}";
            // Splitting on '|' gives "OnClick", with only one field and so dropped, and
            // "OnClick,Go,a,b", so exactly one UIButtonMessage is added.
            Assert.Single(C(mix, 0, 0).GetComponents<UIButtonMessage>());
            Assert.Same(mix.gameObject, C(mix, 0, 0).GetComponent<UIButtonMessage>().target);
            C(mix, 0, 0).gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            GameObject release = C(mix, 0, 2).gameObject;
            // The OnRelease piece must ignore the click and the press and call Go once, on
            // OnPress(false).
            release.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            release.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            release.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            // Child_0_1 ("y") has no Mg entry, so it adds nothing.
            Assert.Equal(new[] { "Child_0_0:a,b", "Child_0_2:c" }, self.got);

            // A trigger name that UIButtonMessage does not know stops the layout.
            Assert.Throws<ArgumentException>(() => mix.text = "{Mg:Tap,Go}x{Mg}");
        }

        [Fact]
        public void UIMix_Wrapping_AtLineWidthOnMoreRowsOrCutToOne()
        {
            UIMix mix = Mix(m => m.lineWidth = 40);
            mix.text = "abc大de";                 // 8 + 8 + 8 + 16 fills the line
            // 8 + 8 + 8 + 16 = 40 exactly, so 大 still fits and "de" wraps.
            Assert.Equal("abc大", L(mix, 0, 0).text);
            Assert.Equal("de", L(mix, 1, 0).text);

            mix.spacX = 2;                        // spacing counts in the line
            mix.text = "abcdef";
            // With 2 added per glyph, four glyphs take 4 × 10 = 40, and a fifth would pass the 40
            // px line.
            Assert.Equal("abcd", L(mix, 0, 0).text);
            Assert.Equal("ef", L(mix, 1, 0).text);

            mix.spacX = 0;
            mix.lineWidth = 50;
            mix.text = "abcd{Texture:icons/star}e";   // the sprite does not fit after the text
            // "abcd" takes 32; adding the 30 wide star makes 62, over 50, so the star opens row 1
            // and "e" follows it.
            Assert.Equal("abcd", L(mix, 0, 0).text);
            Assert.Equal("star", S(mix, 1, 0).spriteName);
            Assert.Equal("e", L(mix, 1, 1).text);

            mix.lineWidth = 20;                   // a sprite wider than the line drops the rest
            mix.text = "a{Texture:icons/star}b";
            // Only "a" fits; the star and everything after it are dropped, leaving one child.
            Assert.Equal(1, mix.transform.childCount);
            Assert.Equal("a", L(mix, 0, 0).text);

            mix.lineWidth = 10;                   // narrower than one glyph: nothing
            mix.text = "ab";
            Assert.Equal(0, mix.transform.childCount);

            mix.lineWidth = 40;
            mix.multiLine = false;
            mix.text = "abcdefghij";
            Assert.Equal(1, mix.transform.childCount);
            // With multiLine off the text is cut at 40 px, five 8 px glyphs, and no second row is
            // made.
            Assert.Equal("abcde", L(mix, 0, 0).text);

            mix.multiLine = true;
            mix.isHistoryChat = true;             // history chat keeps the whole piece
            mix.text = "abcdefgh";
            // The expected split is 5 × 8 = 40 px on row 0, with the rest on row 1.
            Assert.Equal("abcde", L(mix, 0, 0).text);
            Assert.Equal("fgh", L(mix, 1, 0).text);
        }

        [Fact]
        public void UIMix_ColourTags_CarriedOverToEachPieceAndSpriteColours()
        {
            UIMix mix = Mix(m => m.lineWidth = 40);
            mix.text = "ab[ff0000]cdefgh[-]ij";
            // The break falls after "e" (a to e is 40 px), and the still-open [ff0000] is repeated
            // at the start of row 1 so the colour continues.
            Assert.Equal("ab[ff0000]cde", L(mix, 0, 0).text);
            Assert.Equal("[ff0000]fgh[-]ij", L(mix, 1, 0).text);
            // f, g, h, i, j at 8 px give 40; the tags add nothing.
            Assert.Equal(40, L(mix, 1, 0).width);

            mix.lineWidth = 0;
            // With lineWidth 0 the rows here come only from the breaks, four in all.
            mix.text = "[ff0000]a[00ff00]b\\nc[-]d\ne[-]f\ng";
            Assert.Equal("[ff0000][00ff00]c[-]d", L(mix, 1, 0).text);   // both still open, inner last
            // The [-] on row 1 closed the inner green, so only red is carried to row 2, and row 3
            // starts with nothing open.
            Assert.Equal("[ff0000]e[-]f", L(mix, 2, 0).text);
            Assert.Equal("g", L(mix, 3, 0).text);

            // Sprites take the open colour (with the text's alpha) only without dontChangedTextureColor.
            mix.color = new Color(1f, 1f, 1f, 0.5f);
            mix.text = "[ff0000][00ff00]a{Texture:icons/star}[-][-]b{Texture:icons/star}";
            // Mix() leaves dontChangedTextureColor as it is, and the sprite stays white; the
            // colour changes only once it is cleared.
            Assert.Equal(Color.white, S(mix, 0, 1).color);
            mix.dontChangedTextureColor = false;
            // The field change takes effect at the next Update, not in a setter.
            Engine.Step(0.1f);
            // Green is the innermost tag still open, and the alpha 0.5 comes from mix.color.
            Assert.Equal(new Color(0f, 1f, 0f, 0.5f), S(mix, 0, 1).color);
            Assert.Equal(new Color(1f, 1f, 1f, 0.5f), S(mix, 0, 3).color);    // both closed

            UIMix2014_8_28 old = Make<UIMix2014_8_28>("Mix2014", null, m =>
            {
                m.defaultFont = UIFontNamed("main");
                m.defaultAtlas = icons;
                m.dontChangedTextureColor = false;
            });
            old.text = "[ff0000]a[00ff00]b[-]c\nd[-]e\nf{Texture:star}";
            // Only red is still open at the break, because the inner green closed before it.
            Assert.Equal("[ff0000]d[-]e", L(old, 1, 0).text);
            Assert.Equal("f", L(old, 2, 0).text);
            // "f" and its sprite come after both closes, so nothing is open and the sprite stays
            // white; Texture:star with no atlas part uses the default icons atlas.
            Assert.Equal(Color.white, S(old, 2, 1).color);

            // A colour tag is exactly six hex digits in brackets, either case: a non-hex digit or
            // only five digits fail.
            Assert.True(mix.IsColorStr("[Ff8800]") && !mix.IsColorStr("[ff88zz]") && !mix.IsColorStr("[ff880]"));

            mix.supportEncoding = false;          // tags are then plain text, with their width
            mix.text = "[ff0000]ab{Texture:icons/star}";
            Assert.Equal(1, mix.transform.childCount);
            Assert.Equal("[ff0000]ab{Texture:icons/star}", L(mix, 0, 0).text);
            // 30 characters at 8 px: 8 for [ff0000], 2 letters and 20 for the Texture tag.
            Assert.Equal(240, L(mix, 0, 0).width);
        }

        [Fact]
        public void UIMix_Password_MasksEveryCharacterButLineBreaks()
        {
            UIMix mix = Mix(m => m.password = true);
            // Setting password clears supportEncoding, so tags are masked like any other text.
            Assert.False(mix.supportEncoding);
            mix.text = "a[ff0000]b\nc";
            // "a[ff0000]b" is ten characters, each shown as an asterisk, and the newline still
            // splits rows.
            Assert.Equal("**********", L(mix, 0, 0).text);
            Assert.Equal("*", L(mix, 1, 0).text);

            mix.supportEncoding = true;           // the mirror: encoding turns masking off
            Assert.False(mix.password);
            Engine.Step(0.1f);
            // The relayout waits for the next Update; with encoding on, the colour carries over to
            // row 1 again.
            Assert.Equal("a[ff0000]b", L(mix, 0, 0).text);
            Assert.Equal("[ff0000]c", L(mix, 1, 0).text);
        }

        [Fact]
        public void UIMix_PivotAndSpacing_PlaceTheRowsAndUpdateRebuildsOnAChangedSetting()
        {
            UIMix mix = Mix(m => { m.lineWidth = 100; m.spacX = 2; m.spacY = 3; m.pivot = UIWidget.Pivot.Center; });
            mix.text = "{Texture:icons/star}ab\\ncd";
            // Height fits 24 (the star's row) + spacY 3 + 1 + 16 = 43, and the width is the full
            // lineWidth of 100.
            Assert.Equal(new Vector2(100f, 43f), mix.relativeSize);
            // Centre pivot: the top starts at half the height, 21.5, and x at −50 + spacX 2 = −48;
            // row 1 sits 28 lower at −6.5.
            At(mix, 0, 0, -48f, 21.5f);
            // The label follows 30 + 2 to the right and sits 8 lower, bottom-aligned in the 24
            // high row.
            At(mix, 0, 1, -16f, 13.5f);
            At(mix, 1, 0, -48f, -6.5f);
            // Content width 30 + 2 + 16 = 48, while relativeSize reports the full 100.
            Assert.Equal(new Vector2(48f, 43f), mix.widthAndHeight);

            mix.pivot = UIWidget.Pivot.BottomRight;
            Engine.Step(0.1f);
            // BottomRight puts the origin at the bottom-right corner: the top row starts at y 43,
            // and x at −100 + 2.
            At(mix, 0, 0, -98f, 43f);
            At(mix, 1, 0, -98f, 15f);

            mix.lineWidth = 0;                    // a field change alone is seen by Update
            mix.spacX = 0;
            mix.pivot = UIWidget.Pivot.TopLeft;
            Engine.Step(0.1f);
            // With spacX 0 the label follows the 30 px star directly, 8 below the row top.
            At(mix, 0, 1, 30f, -8f);

            mix.text = "{Texture:icons/star}a{Texture:icons/run1}b\ncd";   // the whole row counts
            // Row 0 is 30 + 8 + 20 + 8 = 66 wide, and row 1 starts 24 + 3 + 1 = 28 down.
            Assert.Equal(new Vector2(66f, 43f), mix.widthAndHeight);
            At(mix, 1, 0, 0f, -28f);
            Assert.Empty(errors);
        }

        [Fact]
        public void UIMix_Children_ReusedByNameRemovedWhenUnusedClearedWithoutFont()
        {
            UIMix mix = Mix();
            mix.text = "{Mg:OnClick,Go}ab{Mg}\ncd{Texture:icons/star}";
            Transform first = C(mix, 0, 0);
            Transform second = C(mix, 1, 0);
            Transform sprite = C(mix, 1, 1);

            mix.text = "xy{Texture:icons/star}";
            // Same name and same kind at a slot: the transform is kept and only its text is
            // updated.
            Assert.Same(first, C(mix, 0, 0));
            Assert.Equal("xy", L(mix, 0, 0).text);
            // Unity's overloaded == reports destroyed objects as null, so the unused slots are
            // expected gone.
            Assert.True(second == null && sprite == null);
            Assert.Equal(2, mix.transform.childCount);
            Engine.Step(0.1f);
            // The button message left from the earlier Mg tag is only gone after a step.
            Assert.Null(first.GetComponent<UIButtonMessage>());

            mix.text = "{Texture:icons/star}z";   // another kind at a slot is made anew
            Assert.True(first == null);
            Assert.NotNull(S(mix, 0, 0));
            Assert.Equal("z", L(mix, 0, 1).text);

            L(mix, 0, 1).text = "kept";           // the same text again lays nothing out
            mix.text = "{Texture:icons/star}z";
            // An unchanged text string skips layout, so the manual edit survives.
            Assert.Equal("kept", L(mix, 0, 1).text);

            GameObject stray = new GameObject("Other");
            stray.AddComponent<UISprite>();
            stray.transform.parent = mix.transform;
            mix.text = "z";
            // A child whose name is not one the layout made is destroyed at the next layout.
            Assert.True(stray == null);
            Assert.Equal(1, mix.transform.childCount);

            mix.defaultFont = null;
            Engine.Step(0.1f);
            // With no default font, the next Update clears every child and widgetInfos.
            Assert.Equal(0, mix.transform.childCount);
            Assert.Empty(mix.widgetInfos);
        }

        [Fact]
        public void UIMix_Numbers_StepToTheNextValueAndCountUpOverTime()
        {
            UIMix mix = Mix();
            List<string> atCallback = new List<string>();
            // Counts from 0 to 1000 over one second; the callback runs once, at the end, and sees
            // the final text.
            mix.SetMixStrByTime(1000, 1, () => atCallback.Add(Shown(mix)));
            Steps(2, 0.05f);
            // The values fit 1000 × (elapsed − 0.05): 0.1 s gives 50, 0.6 s gives 550, and the
            // count ends at 1.05 s.
            Assert.Equal("50", Shown(mix));
            Steps(10, 0.05f);
            Assert.Equal("550", Shown(mix));
            Assert.True(Engine.StepUntil(() => atCallback.Count > 0, 0.05f, 12));
            Assert.Equal(new[] { "1000" }, atCallback);

            mix.SetMixStrByTime(1000, 1, () => atCallback.Add(Shown(mix)));
            Steps(5, 0.05f);
            mix.CloseMixStrByTime();
            // Closing part-way shows 0, stays there, and never fires the callback.
            Assert.Equal("0", Shown(mix));
            Steps(30, 0.05f);
            Assert.Equal("0", Shown(mix));
            Assert.Single(atCallback);

            mix.SetCombatPowerStr(100);             // the first value at once
            Assert.Equal("100", Shown(mix));
            // Digits are sprites from the default atlas, named with the digit after the last '-'.
            Assert.Equal("n-战力数字-1", S(mix, 0, 0).spriteName);
            Assert.Equal(new Vector2(20f, 30f), Size(S(mix, 0, 2)));
            // Three digits at 20 px each give 60.
            Assert.Equal(60f, mix.showPixelSize.x);

            mix.SetCombatPowerStr(1100);
            Engine.Step(0.1f);
            // A jump of 1000 is spread over 20 ticks of 0.1 s, 50 each: 150, then 1050 after 18
            // more, and 1100 on the last.
            Assert.Equal("150", Shown(mix));
            Steps(18, 0.1f);
            Assert.Equal("1050", Shown(mix));
            Engine.Step(0.1f);
            Assert.Equal("1100", Shown(mix));
            Assert.Empty(errors);
        }

        [Fact]
        public void UIMix_Numbers_SmallStepsRetargetFromTheShownValueAndInactiveSetZhanLi()
        {
            UIMix mix = Mix();
            mix.SetCombatPowerStr(100);
            mix.SetCombatPowerStr(1100);
            Steps(4, 0.1f);
            // Four ticks of 50 from 100 give 300.
            Assert.Equal("300", Shown(mix));
            mix.SetCombatPowerStr(290);           // from the 300 shown, one a tick
            Engine.Step(0.1f);
            Assert.Equal("299", Shown(mix));
            Steps(12, 0.1f);
            // Down 10 from 300 at one per tick, reaching 290 and holding there.
            Assert.Equal("290", Shown(mix));

            // A second count while one runs adds its time and number to it.
            List<string> atCallback = new List<string>();
            float t0 = Time.time;
            mix.SetMixStrByTime(100, 1, () => atCallback.Add(Shown(mix)));
            Steps(12, 0.05f);
            // Added at 0.6 s: the target becomes 150 and the end moves a second later, so only the
            // second callback runs, with 150 shown.
            mix.SetMixStrByTime(50, 1, () => atCallback.Add("second " + Shown(mix)));
            Assert.True(Engine.StepUntil(() => atCallback.Count > 0, 0.05f, 60));
            Assert.True(Time.time - t0 > 1.9f);      // one count alone ends after 1.05 s
            Assert.Equal(new[] { "second 150" }, atCallback);

            // On an inactive object the text stays, but the object is shown.
            mix.gameObject.SetActive(false);
            mix.SetZhanLi("7");
            Assert.True(mix.gameObject.activeSelf);
            Assert.Equal("150", Shown(mix));
        }

        [Fact]
        public void UIMix2014_LaysOutTagsWithUIFontsAndAtlasesAtOnce()
        {
            // Three separate UIFonts, so Assert.Same can tell which one each label got.
            UIFont main = UIFontNamed("main"), bigFont = UIFontNamed("big"), other = UIFontNamed("other");
            UIAtlas extra = Atlas("extra", "gem", 20, 20);
            UIMix2014_8_28 mix = Make<UIMix2014_8_28>("Mix2014", null, m =>
            {
                m.defaultFont = main;
                // "big" and "icons" are reached through the lists, "other" and "extra" through the
                // custom lookups.
                m.fontList.Add(bigFont);
                m.atlasList.Add(icons);
                m.customGetFont = n => n == "other" ? other : null;
                m.customGetAtlas = n => n == "extra" ? extra : null;
                m.pivot = UIWidget.Pivot.TopLeft;
            });
            RichTextReceiver self = mix.gameObject.AddComponent<RichTextReceiver>();

            mix.text = "ab[ff0000]cd\\n{Font:big}ef[-]{Texture:icons/star}{Texture:extra/gem}{Font:other}{Mg:OnClick,Go,5}gh{Mg}";
            Assert.Equal(5, mix.transform.childCount);
            Assert.Equal("ab[ff0000]cd", L(mix, 0, 0).text);
            Assert.Same(main, L(mix, 0, 0).bitmapFont);
            Assert.Equal("[ff0000]ef[-]", L(mix, 1, 0).text);
            Assert.Same(bigFont, L(mix, 1, 0).bitmapFont);
            Assert.Same(icons, S(mix, 1, 1).atlas);
            Assert.Same(extra, S(mix, 1, 2).atlas);
            Assert.Equal("gh", L(mix, 1, 3).text);
            Assert.Same(other, L(mix, 1, 3).bitmapFont);

            // x steps by piece width (ef 16, star 30, gem 20), giving 16, 46 and 66. In the 24
            // high row the 16 high labels sit 8 lower and the 20 high gem 4 lower; the width 82 is
            // 66 plus the 16 of "gh".
            At(mix, 1, 0, 0f, -25f);
            At(mix, 1, 1, 16f, -17f);
            At(mix, 1, 2, 46f, -21f);
            At(mix, 1, 3, 66f, -25f);
            Assert.Equal(new Vector2(82f, 40f), mix.relativeSize);

            C(mix, 1, 3).gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Assert.Equal(new[] { "Child_1_3:5" }, self.got);

            mix.text = "x";
            // Shorter text removes the surplus children.
            Assert.Equal(1, mix.transform.childCount);
            Assert.Equal("x", L(mix, 0, 0).text);

            mix.lineWidth = 50;                   // the sprite wraps to a row not made yet
            mix.text = "abcd{Texture:icons/star}";
            Assert.Equal("abcd", L(mix, 0, 0).text);
            Assert.Equal("star", S(mix, 1, 0).spriteName);

            mix.lineWidth = 0;                    // a scaled mix keeps its size in units of the scale
            mix.transform.localScale = new Vector3(2f, 1f, 1f);
            mix.pivot = UIWidget.Pivot.Center;
            mix.text = "ab";
            // With a 2× x scale, the centre pivot gives −8, half of the 16 px width of "ab" in
            // scaled units.
            At(mix, 0, 0, -8f, 8f);
            Assert.Empty(errors);
        }

        [Fact]
        public void UICount_CountsDownInTheLabelFadingAndScalingThenHidesAtOne()
        {
            UILabel label = null;
            UICount count = Make<UICount>("Count", null, c =>
            {
                label = Make<UILabel>("Num", c.transform);
                c.countNumLabel = label;
                c.showString = "Left &s";
                c.fadeOut = c.needScale = true;
                c.startScale = new Vector3(2f, 2f, 1f);
            });
            // startCountLabelNum has to reactivate the object itself.
            count.gameObject.SetActive(false);

            count.startCountLabelNum(3);
            Assert.True(count.gameObject.activeSelf);
            // The & becomes the number, wrapped in [ff3333] and [-].
            Assert.Equal("Left [ff3333]3[-]s", label.text);
            Engine.Step(0.1f);
            Assert.Equal("Left [ff3333]2[-]s", label.text);
            // After 0.1 s, alpha is 0.9 and scale 1.9: a tenth of the way from 1 to 0 and from
            // startScale 2 to 1.
            Assert.Equal(0.9f, label.alpha, 3);
            Assert.Equal(1.9f, label.transform.localScale.x, 3);
            Steps(10, 0.1f);
            Assert.Equal("Left [ff3333]1[-]s", label.text);
            Assert.True(Engine.StepUntil(() => !count.gameObject.activeSelf, 0.1f, 12));
            // The object deactivates after about two seconds, with countNum left at 0.
            Assert.Equal(0f, count.countNum);
            Assert.True(Time.time > 1.95f);
            Assert.Empty(errors);
        }

        [Fact]
        public void UICount_DigitsInTheUIMixTakePriorityAndARestartCancelsTheOldCount()
        {
            UILabel label = null;
            UIMix mix = null;
            UICount count = Make<UICount>("Count", null, c =>
            {
                label = Make<UILabel>("Num", c.transform);
                mix = Make<UIMix>("Digits", c.transform, m => { m.defaultFont = font; m.defaultAtlas = digits; });
                c.countNumLabel = label;
                c.uimix = mix;
                c.showString = "&";
                c.fadeOut = c.needScale = true;
                c.endScale = new Vector3(0.5f, 0.5f, 1f);
            });

            count.startCountLabelNum(12);
            Assert.Equal("12", Shown(mix));
            // The label keeps its starting text; only the UIMix digits count down.
            Assert.Equal("[ff3333]12[-]", label.text);
            Steps(3, 0.1f);
            // A restart at 0.3 s replaces the running count rather than adding a second one.
            count.startCountLabelNum(12);
            Steps(15, 0.1f);
            // 1.5 s after the restart, 12 has dropped to 10, half-way through that second. So the
            // alpha is 0.5, and the scale is half-way from 1 to endScale 0.5, which is 0.75.
            Assert.Equal("10", Shown(mix));
            Assert.Equal("[ff3333]12[-]", label.text);   // only the UIMix is counted
            Assert.Equal(0.5f, mix.transform.GetChild(0).GetComponent<UISprite>().alpha, 3);
            Assert.Equal(0.75f, mix.transform.localScale.x, 3);
            Assert.Equal(1f, label.alpha);
            Assert.True(Engine.StepUntil(() => !count.gameObject.activeSelf, 0.1f, 100));
            // The last number shown before hiding is 1.
            Assert.Equal("1", Shown(mix));
            Assert.Empty(errors);
        }

        [Fact]
        public void UICount_GetStringInfo_PutsTheRedNumberAtTheAmpersand()
        {
            UICount count = Make<UICount>("Count");
            count.countNum = 5.7f;
            // countNum 5.7 prints as 5, in the default red.
            Assert.Equal("Left [ff3333]5[-]s", count.GetStringInfo("Left &s"));
            // With no & the number is appended at the end.
            Assert.Equal("Time[ff3333]5[-]", count.GetStringInfo("Time"));
            // With more than one &, only the text before the first one is returned.
            Assert.Equal("a", count.GetStringInfo("a&b&c"));
            count.countNum = 2.5f;
            // With an explicit colour the value prints unrounded, as 2.5.
            Assert.Equal("x[00ff00]2.5[-]y", count.GetStringInfo("x&y", "[00ff00]"));
            Assert.Equal("x[00ff00]2.5[-]", count.GetStringInfo("x", "[00ff00]"));
            Assert.Equal("x", count.GetStringInfo("x&y&z", "[00ff00]"));
            count.countNum = 0f;
            // At zero, only the text before & is returned, with no number or colour.
            Assert.Equal("Left ", count.GetStringInfo("Left &s"));
            Assert.Equal("x", count.GetStringInfo("x&y", "[00ff00]"));
        }
    }
}
