/*
 * Drives window and effect components in a stepped world and checks them after fixed-length
 * frames. Each test builds its objects with Make from WorldTest or the local helpers, sets hooks
 * on GlobeBriage or TSEffect where a component calls out, advances time with Steps or
 * Engine.StepUntil, and asserts on transforms, active flags, material values and callback logs.
 * Log messages are caught for the whole test: logs keeps every text for lookups, errors keeps only
 * errors and exceptions, and Dispose clears the shared hooks before failing on any caught error.
 */
using System.Collections.Generic;
using System.Reflection;
using MelroLix.ARpg.Engine;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    /// <summary>
    /// Overrides MarkAsChanged without calling the base, so it only counts calls; the guide test
    /// reads the count per icon.
    /// </summary>
    public class CountingSprite : UISprite
    {
        public int changes;
        public override void MarkAsChanged() { changes++; }
    }

    /// <summary>Windows and effects. A test also fails when an error or exception was logged.</summary>
    public class WindowEffectTests : WorldTest
    {
        /// <summary>
        /// Default frame length; 0.125 is exactly representable, so sums of steps such as four
        /// frames giving 0.5 s carry no rounding.
        /// </summary>
        const float Dt = 0.125f;
        readonly List<string> errors = new List<string>(), logs = new List<string>();

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own lists and its own
        /// subscription.
        /// </summary>
        public WindowEffectTests() { Application.logMessageReceived += OnLog; }

        void OnLog(string text, string stack, LogType type)
        {
            logs.Add(text);
            if (type == LogType.Exception || type == LogType.Error) errors.Add(text);
        }

        /// <summary>
        /// The GlobeBriage fields and TSEffect.destroy are shared hooks that tests assign; clearing
        /// them keeps later tests from calling this test's closures. The error check comes last,
        /// after base.Dispose, so errors logged while the world is torn down are caught too.
        /// </summary>
        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            GlobeBriage g = GlobeBriage.GetInst();
            g.PlaySound = null; g.LoadAsset_Scene = null; g.CurrQualityLevel = null;
            TSEffect.destroy = null;
            base.Dispose();
            Assert.Empty(errors);
        }

        /// <summary>
        /// A null parent leaves the object at the root; the active flag is set after parenting.
        /// </summary>
        static Transform T(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            go.SetActive(active);
            return go.transform;
        }

        static GameObject Obj(string name, Transform parent = null, bool active = true) { return T(name, parent, active).gameObject; }
        static void Steps(int n, float dt = Dt) { for (int i = 0; i < n; i++) Engine.Step(dt); }

        [Fact]
        public void Window_HideListRefreshVisibleAndClean()
        {
            Transform mask = null, tips = null, icon = null, sub = null, off = null;
            Window w = Make<Window>("Win", null, win =>
            {
                // Offset holds Sub, which carries its own Window, so children under Sub belong to
                // the nested window.
                mask = T("Mask", win.transform); tips = T("Tips", win.transform); icon = T("Icon", tips);
                off = T("Offset", win.transform); sub = T("Sub", off);
                sub.gameObject.AddComponent<Window>();
                win.hideChildren.Add(mask);
            });
            // Init hides the children already listed, which is why Mask is inactive right after
            // it.
            w.Init();
            icon.gameObject.SetActive(false);
            Assert.False(mask.gameObject.activeSelf);
            // Refresh lists the inactive children in walk order: Mask, then Icon under the still
            // active Tips.
            w.RefreshDefaultHideChildren();
            Assert.Equal(new[] { mask, icon }, w.hideChildren);
            // With the third argument true the call also covers descendants, so Tips is added and
            // its child Icon, already listed, is not added again.
            w.SetChildDefaultHide(tips, true, true); // icon is not listed twice
            w.SetChildDefaultHide(T("In", sub), true, false); // the nested window's
            Assert.Equal(new[] { mask, icon, tips }, w.hideChildren);
            // Removing Tips with its descendants also drops Icon, leaving only Mask.
            w.SetChildDefaultHide(tips, false, true);
            w.SetChildDefaultHide(mask, true, true); // listed: its children are not walked
            Assert.Equal(new[] { mask }, w.hideChildren);
            Assert.True(w.visible);
            // Once the offset object is inactive, visible reads false.
            w.offset = off;
            off.gameObject.SetActive(false);
            w.RefreshDefaultHideChildren(); // hidden: the list stays
            Assert.True(!w.visible && w.hideChildren.Count == 1);
            // Unlocking then locking the anchor must run without logging an error, which Dispose
            // checks.
            w.UnLockAnchor(); w.LockAnchor();
            w.firstOpen = true;
            // firstOpen is set first so the check shows Clean clears it, not that it was already
            // false.
            w.Clean();
            Assert.True(!w.firstOpen && !w.firstWindow && w.hideChildren == null && w.offset == null);
        }

        /// <summary>
        /// Eleven names a side, matching the OnClickBtn fields that Sides reads by reflection.
        /// </summary>
        static readonly string[] RightBtns = { "zhenbao", "jiazu", "jineng", "haoyou", "beibao", "jiehun", "richang", "baike", "chengjiu", "xuemai", "renwu" };
        static readonly string[] LeftBtns = { "douhun", "zhuangbei", "yihuo", "douyi", "zuoqi", "liandan", "najie", "shenwu", "spagirism", "zuwen", "shenZhuang" };

        static RoleInfoWindowData.OnClickBtn Btn(RoleInfoWindowData w, string name)
        {
            // GetField returns null for an unknown name, so a misspelt entry throws here instead
            // of passing.
            return (RoleInfoWindowData.OnClickBtn)typeof(RoleInfoWindowData).GetField(name).GetValue(w);
        }

        /// <summary>Whether each side shows its plain icons (else its effect icons).</summary>
        static void Sides(RoleInfoWindowData w, bool rightPlain, bool leftPlain)
        {
            // rightPlain true means every back icon on that side is active and every effect icon
            // inactive; the button name is the assert message so a failure names the button.
            foreach (string n in RightBtns) Assert.True(Btn(w, n).backIcon.gameObject.activeSelf == rightPlain && Btn(w, n).effectBackIcon.activeSelf != rightPlain, n);
            foreach (string n in LeftBtns) Assert.True(Btn(w, n).backIcon.gameObject.activeSelf == leftPlain && Btn(w, n).effectBackIcon.activeSelf != leftPlain, n);
        }

        static GameObject Chain(string name, RoleInfoWindowData w, UIAnchor anchor, bool right)
        {
            // The four stage objects start inactive so tests can watch them switch on one after
            // another.
            PlayCreateLianData c = Obj(name, w.transform).AddComponent<PlayCreateLianData>();
            c.currCamera = anchor; c.isRight = right; c.data = w;
            c.oneEffectobj = Obj("1", c.transform, false); c.twoEffectobj = Obj("2", c.transform, false);
            c.threeEffectobj = Obj("3", c.transform, false); c.fourEffectobj = Obj("4", c.transform, false);
            return c.gameObject;
        }

        /// <summary>The window as its view holds it: 22 side buttons, effect prefabs, two chains; a UI camera a unit a pixel.</summary>
        static RoleInfoWindowData RoleInfo()
        {
            // Orthographic size 320 gives a view 640 units high; the camera sits at z -10, in
            // front of objects at z 0.
            Camera cam = Make<Camera>("UICamera", null, c => { c.orthographic = true; c.orthographicSize = 320f; c.transform.position = new Vector3(0f, 0f, -10f); });
            UIAnchor anchor = Make<UIAnchor>("Anchor", null, a => a.uiCamera = cam);
            return Make<RoleInfoWindowData>("RoleInfo", null, w =>
            {
                w.playIcons = new List<GameObject>();
                // Every public field is filled by its type. Each OnClickBtn gets a button with a
                // counting back icon, an inactive effect icon and a toggle. GameObject fields
                // ending in Effect become active root objects used as prefabs; other GameObject
                // fields become inactive children of the window.
                foreach (FieldInfo f in typeof(RoleInfoWindowData).GetFields())
                {
                    if (f.FieldType == typeof(RoleInfoWindowData.OnClickBtn))
                    {
                        RoleInfoWindowData.OnClickBtn b = new RoleInfoWindowData.OnClickBtn();
                        b.button = Obj(f.Name, w.transform);
                        b.backIcon = Obj("back", b.button.transform).AddComponent<CountingSprite>();
                        b.effectBackIcon = Obj("effect", b.button.transform, false);
                        b.effectBtnText = b.button.AddComponent<UIToggle>();
                        f.SetValue(w, b);
                    }
                    else if (f.FieldType == typeof(GameObject))
                    {
                        f.SetValue(w, f.Name.EndsWith("Effect") ? Obj(f.Name) : Obj(f.Name, w.transform, false));
                    }
                }
                // The lian fields end in Effect and were filled by the loop; they are replaced
                // here by chains carrying PlayCreateLianData.
                w.RightLianEffect = Chain("RightLian", w, anchor, true);
                w.LeftLianEffect = Chain("LeftLian", w, anchor, false);
            });
        }

        static PlayIconScale Icon(RoleInfoWindowData w, string name, int index, int buttonType)
        {
            GameObject go = Obj(name, w.transform);
            // ButtonType is what playEffectOver later reports; index picks the side button.
            go.AddComponent<OnClickRoleBtnEvent>().ButtonType = buttonType;
            PlayIconScale p = go.AddComponent<PlayIconScale>();
            p.icon = Obj("sprite", go.transform).AddComponent<UISprite>();
            p.index = index;
            // Icons only join playIcons here, so tests call InitPlayIconsData after adding them.
            w.playIcons.Add(go);
            return p;
        }

        [Fact]
        public void RoleInfo_PlayIconMovieRunsTheEffectsThenReports()
        {
            RoleInfoWindowData w = RoleInfo();
            PlayIconScale right = Icon(w, "R", 2, 10), left = Icon(w, "L", 1, 4); // zhenbao, douhun
            List<int> over = new List<int>();
            w.playEffectOver = t => over.Add(t);
            w.InitPlayIconsData();
            right.PlayIconMovie();
            // Four frames make 0.5 s, still under openTime, so the icon has not grown.
            Steps(4); // openTime 0.6 not over
            Assert.Equal(1f, right.icon.transform.localScale.x);
            // StepUntil gives up after ten frames and returns false, failing the assert instead of
            // hanging.
            Assert.True(Engine.StepUntil(() => right.transform.Find("OnClickRightEffect(Clone)") != null, Dt, 10));
            Assert.Equal(1.125f, right.icon.transform.localScale.x, 4);
            Steps(2); // shrinking back
            // None of the numbered right effects exists over these three frames.
            foreach (string n in new[] { "One", "Two", "Three" })
            {
                Assert.Null(right.transform.Find(n + "RightEffect(Clone)"));
                Engine.Step(Dt);
            }
            Assert.True(w.zhenbao.effectBtnText.value && !w.douhun.effectBtnText.value);
            // The time is taken here so the check below measures the wait until playEffectOver
            // fires.
            float overAt = Time.time;
            Assert.True(Engine.StepUntil(() => over.Count > 0, Dt, 20));
            Assert.Equal(w.overTime, Time.time - overAt, 3);
            // The report carries the ButtonType given to the right icon, 10, and fires once.
            Assert.Equal(new[] { 10 }, over);
            left.PlayIconMovie();
            Assert.True(Engine.StepUntil(() => left.transform.Find("TreeLeftEffect(Clone)") != null, Dt, 30));
            // Left-side clones are turned half a turn about y; the names, Tree included, are used
            // as the code spawns them.
            foreach (string n in new[] { "One", "Two", "Tree" }) Assert.Equal(180f, left.transform.Find(n + "LeftEffect(Clone)").localRotation.eulerAngles.y, 3);
            Assert.True(w.douhun.effectBtnText.value);
        }

        [Fact]
        public void RoleInfo_GuiDaoSwapsASide_ChainsTurnAndLightInTurn_CloseEffectInitRestores()
        {
            RoleInfoWindowData w = RoleInfo();
            // Type 2 lights only the right side: its circle and flow parents switch on and its
            // buttons show effect icons.
            w.ControlEffectGuiDao(2, true);
            Assert.True(w.rightCircleEffParObj.activeSelf && w.rightLiuGuangEffParObj.activeSelf && !w.leftCircleEffParObj.activeSelf);
            Sides(w, false, true);
            CountingSprite[] icons = w.GetComponentsInChildren<CountingSprite>(true);
            Steps(4);
            // No icon is marked changed during the first four frames.
            Assert.All(icons, s => Assert.Equal(0, s.changes));
            Steps(10);
            Assert.All(icons, s => Assert.Equal(1, s.changes)); // all 22, once, on the fifth frame
            // Type 1 then switches the left side too, so both sides show effect icons.
            w.ControlEffectGuiDao(1, true);
            Sides(w, false, false);
            PlayIconScale icon = Icon(w, "R", 2, 10);
            w.InitPlayIconsData();
            icon.PlayIconMovie();
            Assert.True(Engine.StepUntil(() => w.currType == 10, Dt, 30));
            // Short times make the chain movie fit in a few frames: a 0.5 s turn, then three 0.25
            // s stages.
            w.rotateTime = 0.5f;
            w.oneTime = w.twoTime = w.threeTime = 0.25f;
            PlayCreateLianData right = w.RightLianEffect.GetComponent<PlayCreateLianData>(), left = w.LeftLianEffect.GetComponent<PlayCreateLianData>();
            Transform up = T("Up"), side = T("Side");
            up.position = new Vector3(0f, 200f, 0f);
            side.position = new Vector3(-200f, 50f, 0f);
            // The left chain turns toward a point above the window and the right one toward a
            // point to the side.
            left.PlayEffectMovie(w.transform, up);
            right.PlayEffectMovie(w.transform, side);
            Assert.True(right.oneEffectobj.activeSelf && !right.twoEffectobj.activeSelf);
            Engine.Step(Dt);
            // One frame of 0.125 s is a quarter of the 0.5 s turn, and 66 / 4 = 16.5.
            Assert.Equal(16.5f, Z(left), 2); // a quarter of rotateTime
            Steps(4);
            Assert.Equal(66f, Z(left), 2); // 90, less 24 above 100 px
            Assert.Equal(3.96f, Z(right), 1); // 165.96, from 180 on the right, plus 18
            Steps(2);
            // After the turn the stages follow one another: two is on while three is not yet.
            Assert.True(right.twoEffectobj.activeSelf && !right.threeEffectobj.activeSelf);
            Steps(4);
            Assert.True(right.fourEffectobj.activeSelf);
            w.IsPlayIng = true;
            bool closed = false;
            // The callback runs at once, and IsPlayIng and the icon scale are reset in the same
            // call.
            w.CloseEffectInit(() => closed = true);
            Assert.True(closed && !w.IsPlayIng && icon.icon.transform.localScale == Vector3.one);
            Engine.Step(Dt);
            // A frame later the spawned effects are gone, leaving only the icon sprite under the
            // play icon, and the effect parents are off.
            Assert.True(icon.transform.childCount == 1 && !w.rightCircleEffParObj.activeSelf && !w.leftLiuGuangEffParObj.activeSelf);
            Sides(w, true, true);
            Assert.False(right.oneEffectobj.activeSelf || right.fourEffectobj.activeSelf || right.transform.localRotation != Quaternion.identity);
            // Four more frames show nothing running from the movie interrupted by the close.
            Steps(4); // the movie stays closed
            Assert.True(icon.icon.transform.localScale == Vector3.one && icon.transform.childCount == 1);
            left.PlayEffectMovie(w.transform, up);
            Steps(2); // closed while turning
            // Closing mid-turn with a null callback still resets the chain: no later stage lights
            // and its rotation returns to identity.
            w.CloseEffectInit(null);
            Steps(8);
            Assert.False(left.twoEffectobj.activeSelf || left.transform.localRotation != Quaternion.identity);
        }

        /// <summary>
        /// Each value becomes one OnDrag with that horizontal delta, sent in order.
        /// </summary>
        static void Drag(Component c, params float[] xs) { foreach (float x in xs) c.gameObject.SendMessage("OnDrag", new Vector2(x, 0f)); }
        /// <summary>
        /// Euler z comes back in 0..360, which is why near-zero checks accept values just under
        /// 360.
        /// </summary>
        static float Z(Component c) { return c.transform.localRotation.eulerAngles.z; }

        [Fact]
        public void UITurn_DragFlipsTheTemplate_ShortReleaseSnapsBack_Reset()
        {
            List<string> log = new List<string>();
            GlobeBriage.GetInst().PlaySound = () => log.Add("sound");
            UITurn t = Make<UITurn>("Page", null, p => { p.MoveStart = b => log.Add("start" + b); p.MoveFinished = b => log.Add("finished" + b); });
            Drag(t, -10f, -10f);
            // Releasing short of the band starts a tween back to zero.
            t.SendMessage("OnPress", false); // reads 10: short of the band
            Drag(t, -50f); // ignored while the tween runs
            Steps(2, 0.1f);
            Assert.True(Z(t) < 0.01f || Z(t) > 359.99f);
            Drag(t, -20f, -15f, -5f); // reads 35: in 30..179
            Assert.Equal(new[] { "start0" }, log);
            Engine.Step(0.1f);
            // The flip tweens linearly over 0.2 s from 35 to 179, so halfway it reads (35 + 179) /
            // 2 = 107.
            Assert.Equal(107f, Z(t), 1);
            Engine.Step(0.1f);
            Assert.True(Mathf.Abs(Z(t) - 179f) < 0.01f && t.curTemplate == 1);
            // Sound plays before MoveFinished, and MoveFinished carries the new template.
            Assert.Equal(new[] { "start0", "sound", "finished1" }, log);
            Drag(t, -20f, -20f, -5f); // reads 219: in 210..359
            Steps(2, 0.1f);
            Assert.True(Mathf.Abs(Z(t) - 359f) < 0.01f && t.curTemplate == 0);
            Assert.Equal(new[] { "start0", "sound", "finished1", "start1", "sound", "finished0" }, log);
            // Dragging the other way lowers the angle from 359 by the same amounts.
            Drag(t, 20f, 20f, 5f); // the other way: reads 319, in 210..330
            Steps(2, 0.1f);
            Assert.True(Mathf.Abs(Z(t) - 181f) < 0.01f && t.curTemplate == 1);
            Drag(t, 20f);
            t.Reset();
            Steps(2, 0.1f);
            // Reset returns to the angle of the current template, 179 for template 1.
            Assert.Equal(179f, Z(t), 2);
            t.curTemplate = 0;
            t.Reset(); // last drag went up: -1
            Steps(2, 0.1f);
            Assert.Equal(359f, Z(t), 2);
            log.Clear();
            t.MoveStart = b => { log.Add("start" + b); t.Reset(); };
            // Reset inside MoveStart stops the flip before it moves, so neither sound nor finished
            // is logged.
            Drag(t, -20f, -20f, -5f); // a Reset in MoveStart cancels the flip
            Steps(3, 0.1f);
            Assert.True(Z(t) < 0.01f || Z(t) > 359.99f);
            Assert.Equal(new[] { "start0" }, log);
        }

        static GameObject Arrow(string name)
        {
            GameObject go = Obj(name);
            // The collider's enabled flag is what On reads, so each arrow needs one.
            go.AddComponent<BoxCollider>();
            return go;
        }

        static bool On(GameObject arrow) { return arrow.GetComponent<BoxCollider>().enabled; }

        [Fact]
        public void UpdateFireModelAnim_SpringsToTheNearestStep()
        {
            fireModelListData list = Make<fireModelListData>("List", null, d => { d.LeftButtonObj = Arrow("L"); d.RightButtonObj = Arrow("R"); });
            Transform model = T("Model");
            model.localRotation = Quaternion.Euler(0f, 100f, 0f);
            UpdateFireModelAnim anim = Make<UpdateFireModelAnim>("Drag", null, a => { a.Target = model; a.fireModel = list; });
            int arrived = 0;
            anim.onChangeMouton = () => arrived++;
            // Releasing starts the spring, and both arrows are disabled while it runs.
            anim.SendMessage("OnPress", false);
            Assert.False(On(list.LeftButtonObj) || On(list.RightButtonObj));
            Engine.Step(0.05f);
            // After one 0.05 s frame the yaw is partway from 100 to the 120 step.
            Assert.Equal(112.64f, model.localRotation.eulerAngles.y, 1);
            Assert.True(Engine.StepUntil(() => arrived > 0, 0.05f, 50));
            Assert.Equal(120f, model.localRotation.eulerAngles.y, 3);
            // Arrival re-enables the arrows and calls onChangeMouton.
            Assert.True(On(list.LeftButtonObj) && On(list.RightButtonObj));
            model.localRotation = Quaternion.Euler(0f, 250f, 0f); // under half a step: down
            anim.isChangePersonality = true;
            anim.changeData = Make<changePersonalityData>("Change", null, d => { d.LeftButtonObj = Arrow("L"); d.RightButtonObj = Arrow("R"); });
            anim.SendMessage("OnPress", false);
            // With isChangePersonality set, changeData's arrows are the ones switched off; the
            // list's stay on.
            Assert.True(On(list.LeftButtonObj) && !On(anim.changeData.RightButtonObj));
            Steps(30, 0.05f);
            Assert.Equal(240f, model.localRotation.eulerAngles.y, 3);
            // arrived counts both springs, one for each release.
            Assert.True(arrived == 2 && On(anim.changeData.RightButtonObj));
            model.localRotation = Quaternion.identity;
            // Already on a step, the release leaves the arrow enabled after a frame.
            anim.SendMessage("OnPress", false);
            Engine.Step(0.05f);
            Assert.True(On(anim.changeData.RightButtonObj));
            model.localRotation = Quaternion.Euler(0f, 9e-6f, 0f); // its yaw prints 9E-06
            anim.SendMessage("OnPress", false);
            Steps(2, 0.05f);
            // A yaw a hair above zero is snapped to exactly 0, with the arrow still enabled.
            Assert.True(On(anim.changeData.RightButtonObj) && model.localRotation.eulerAngles.y == 0f);
        }

        /// <summary>
        /// Reads a material float whose name starts with an underscore.
        /// </summary>
        static float F(Material m, string name) { return m.GetFloat("_" + name); }

        [Fact]
        public void ShearShader_PlayEffectShaderMoveAndReset()
        {
            Material mat = new Material();
            ShearShader s = Make<ShearShader>("Shear", null, x => x.gameObject.AddComponent<Renderer>().sharedMaterial = mat);
            s.index = 7;
            // The first frame lets Start run before the effect is played.
            Engine.Step(0.25f);
            List<bool> over = new List<bool>();
            s.PlayEffect(3, c => over.Add(c));
            // PlayEffect sets OffsetAmount at once, before any frame runs.
            Assert.Equal(-0.13f, F(mat, "OffsetAmount"), 4);
            Engine.Step(0.25f);
            // After one 0.25 s frame the right blink value is half the left one.
            Assert.True(F(mat, "BlinkLeftValue") == 0.095f && F(mat, "BlinkRightValue") == 0.0475f);
            Steps(3, 0.25f);
            // Four frames in, the left value is 4 × 0.095 = 0.38.
            Assert.Equal(0.38f, F(mat, "BlinkLeftValue"), 4);
            Assert.Empty(over);
            Engine.Step(0.25f);
            // The callback fires on the frame after that, with false.
            Assert.Equal(new[] { false }, over);
            s.ShaderMove(); // open: closes
            Steps(5, 0.25f);
            // The close runs the left value back to 0 and reports true.
            Assert.True(F(mat, "BlinkLeftValue") == 0f && over.Count == 2 && over[1]);
            s.ResetShader();
            Assert.Equal(0f, F(mat, "OffsetAmount"));
            // Opening from closed shifts the other way, to +0.13.
            s.ShaderMove(); // closed: opens toward index 7
            Assert.Equal(0.13f, F(mat, "OffsetAmount"), 4);
            Steps(5, 0.25f);
            Assert.Equal(0.44f, F(mat, "BlinkRightValue"), 4);
            // The reset is animated: two 0.5 s frames bring the right value back to 0.
            s.ResetShader(true, c => over.Add(c));
            Steps(3, 0.5f);
            Assert.True(F(mat, "BlinkRightValue") == 0f);
            // The opens report false and the closes, the animated reset included, report true.
            Assert.Equal(new[] { false, true, false, true }, over);
        }

        [Fact]
        public void BeeLines_FliesShrinksSwapsTheBagAndEnds()
        {
            Transform bag = T("Bag"), top = T("Top");
            // 49 is the bag's resting scale, which the bee's arrival raises to 61 and its end puts
            // back.
            bag.localScale = new Vector3(49f, 49f, 1f);
            UISprite sprite = bag.gameObject.AddComponent<UISprite>();
            top.position = new Vector3(4f, 0f, 0f);
            BeeLines bee = Make<BeeLines>("Bee", null, b => { b.top = top; b.bagbutton = bag.gameObject; b.delayDestoryTime = 0.3f; });
            List<string> log = new List<string>();
            bee.onEnd = b => log.Add("end " + b.name);
            bee.onDestroy = b => log.Add("destroy");
            Steps(3, 0.25f);
            // Three frames of 0.25 s take the bee halfway to the top at x 4.
            Assert.Equal(2f, bee.transform.position.x, 3);
            Steps(2, 0.25f);
            Assert.True(bee.transform.position == top.position && bee.transform.localScale == new Vector3(0.9f, 0.9f, 1f));
            // On arrival the bag grows and its sprite name changes, and nothing is logged yet.
            Assert.True(bag.localScale.y == 61f && sprite.spriteName == "主界面-功能按钮-背包-划过");
            Assert.Empty(log);
            Engine.Step(0.25f);
            // Unity's overloaded == reports a destroyed object as null.
            Assert.True(bee == null);
            // onEnd runs before onDestroy, and the bag gets back its scale and its first sprite
            // name.
            Assert.Equal(new[] { "end Bee", "destroy" }, log);
            Assert.True(bag.localScale.y == 49f && sprite.spriteName == "主界面-功能按钮-背包");
        }

        [Fact]
        public void UVAni_ScrollsItsMaterialCopy()
        {
            Material shared = new Material();
            UVAni uv = Make<UVAni>("UV", null, u => { u.gameObject.AddComponent<Renderer>().sharedMaterial = shared; u.fUVMoveSpeedY = 1f; });
            Steps(4);
            // The renderer.material property gives the component its own material instance, which
            // is what scrolls; the shared material keeps a zero offset.
            Assert.Equal(new Vector2(1f, 0.5f), uv.renderer.material.mainTextureOffset);
            Assert.Equal(Vector2.zero, shared.mainTextureOffset);
        }

        [Fact]
        public void TSEffect_HidesOnArrivalOrAfterFTime()
        {
            GameObject target = Obj("Target");
            target.transform.position = new Vector3(9f, 0f, 0f);
            int destroyed = 0;
            // A static hook: counting its calls checks whether a timed effect reported its
            // destruction.
            TSEffect.destroy = () => destroyed++;
            TSEffect fx = Make<TSEffect>("Fx", null, e => { e.TargObject = target; e.fFlySpeed = 20f; });
            TSEffect timed = Make<TSEffect>("Timed", null, e => { e.bAutoDestory = true; e.fTime = 1.1f; e.TargObject = target; e.bUseTime = true; });
            Steps(3);
            // At 20 units a second a 0.125 s frame moves 2.5, and three frames reach 7.5.
            Assert.Equal(7.5f, fx.transform.position.x, 3);
            Engine.Step(Dt); // 1.5 left: less than a step
            // With 1.5 left, under one 2.5 step, the effect hides where it stands instead of
            // overshooting.
            Assert.True(!fx.gameObject.activeSelf && fx.transform.position.x == 7.5f);
            Steps(4); // Start ran at 0.125
            Assert.Equal(0, destroyed);
            Engine.Step(Dt);
            // destroy is reported once here while the timed effect is still shown.
            Assert.True(destroyed == 1 && timed.gameObject.activeSelf);
            Engine.Step(Dt);
            // The timed effect hides once fTime has passed since its Start, without having moved.
            Assert.True(!timed.gameObject.activeSelf && timed.transform.position == Vector3.zero); // bUseTime: no flight
        }

        [Fact]
        public void ParticleAndAnimation_PlayModesAndStop_PlayEffectParticle()
        {
            ParticleAndAnimation pa = Make<ParticleAndAnimation>("Fx", null, p =>
            {
                foreach (GameObject go in new[] { Obj("A", p.transform), Obj("B", p.transform, false) })
                {
                    go.AddComponent<ParticleSystem>();
                    go.AddComponent<Animation>();
                }
            });
            ParticleSystem[] ps = pa.GetComponentsInChildren<ParticleSystem>(true);
            // Both lists include B even though it is inactive, and Play reaches it too.
            Animation[] an = pa.GetComponentsInChildren<Animation>(true); // B's too
            pa.Play();
            // The default mode plays once: no loop and WrapMode.Once.
            Assert.All(ps, p => Assert.True(p.isPlaying && !p.loop));
            Assert.All(an, a => Assert.True(a.isPlaying && a.wrapMode == WrapMode.Once));
            pa.playTpe = ParticleAndAnimation.PlayType.Loop;
            pa.Play();
            Assert.All(ps, p => Assert.True(p.isPlaying && p.loop));
            // The loop stops 0.5 s later: after three frames, 0.375 s, it still plays.
            pa.PlayLoopTime(0.5f);
            Steps(3);
            Assert.All(ps, p => Assert.True(p.isPlaying));
            Engine.Step(Dt);
            // The timed stop also turns looping off and puts animations back to Once.
            Assert.All(ps, p => Assert.False(p.isPlaying || p.loop));
            Assert.All(an, a => Assert.False(a.isPlaying || a.wrapMode != WrapMode.Once));
            pa.PlayLoopTime(0.5f);
            // PlayOnce cancels the pending stop, so six frames later, 0.75 s, the particles still
            // play.
            pa.PlayOnce(); // drops the timed stop
            Steps(6);
            Assert.All(ps, p => Assert.True(p.isPlaying));
            pa.Stop();
            // PlayEffectParticle plays only the systems in its list, here B.
            Make<PlayEffectParticle>("List", null, l => l.systemList.Add(ps[1])).PlayParticle();
            Assert.True(ps[1].isPlaying && !ps[0].isPlaying);
        }

        [Fact]
        public void AnimNotifyComponent_EventsToCallbacks()
        {
            List<string> log = new List<string>();
            AnimNotifyComponent n = Make<AnimNotifyComponent>("Model", null, c =>
            {
                c.OnCombatEvent = e => log.Add(e.ToString());
                c.OnPlayEffectEvent = c.OnEndPlayEffectEvent = c.OnPlaySoundEvent = c.OnEndPlaySoundEvent = c.OnPlayWeaponAnimationEvent = log.Add;
            });
            // Eight events without arguments; the two root motion events add nothing to the log.
            foreach (string ev in new[] { "ActionEnter", "ActionExit", "HurtStart", "HurtEnd", "HitFrameStart", "HitFrameEnd", "RootMotionStart", "RootMotionEnd" }) n.SendMessage(ev);
            foreach (string ev in new[] { "PlayEffect", "EndPlayEffect", "PlaySound", "EndPlaySound", "PlayWeaponEffect" }) n.SendMessage(ev, ev + "!");
            // Combat events arrive as the enum value's name; the string events pass their argument
            // through unchanged.
            Assert.Equal(new[] { "E_ACTIONENTER", "E_ACTIONEXIT", "E_HURTSTART", "E_HURTEND", "E_HITFRAMESTART", "E_HITFRAMEEND",
                "PlayEffect!", "EndPlayEffect!", "PlaySound!", "EndPlaySound!", "PlayWeaponEffect!" }, log);
        }

        static GameObject TreePrefab()
        {
            GameObject tree = Obj("Tree");
            tree.AddComponent<Renderer>();
            Obj("Leaf", tree.transform).AddComponent<Renderer>();
            Obj("Bark", tree.transform).AddComponent<Renderer>();
            // Branch sits under an inactive Group to check that lightmaps reach inactive children
            // too.
            Obj("Branch", T("Group", tree.transform, false)).AddComponent<Renderer>();
            return tree;
        }

        static PISObject Prop(string name, string path, int level)
        {
            return Make<PISObject>(name, null, p =>
            {
                p.gameObject.layer = 9;
                // The load key is this path with the folder prefix and the .prefab extension
                // removed, joined to the level, as the asked keys show.
                p.InPrefabPath = "Assets/Resources/Res/" + path + ".prefab";
                p.renderLevel = level; p.lightmapindex = 3; p.lightmapoffset = new Vector4(0.5f, 0.5f, 0.25f, 0.25f);
                // Per-child lightmap entries by name; Bark gets none.
                p.Dict.setInfo(new lightmapInfo { name = "Leaf", intdex = 4, offset = new Vector4(1f, 1f, 0f, 0f) });
                p.Dict.setInfo(new lightmapInfo { name = "Branch", intdex = 5 });
            });
        }

        [Fact]
        public void PISObject_LoadsThreeSecondsAfterStartUnlessAboveQuality_GivesLightmaps_NullAndLateLoads()
        {
            GlobeBriage g = GlobeBriage.GetInst();
            // Quality 2 lets levels 0 to 2 load and keeps level 3 from asking at all.
            g.CurrQualityLevel = () => 2;
            Dictionary<string, AssetNode.OnLoadOver> asked = new Dictionary<string, AssetNode.OnLoadOver>();
            g.LoadAsset_Scene = (path, onOver, level, parm) => asked[path + ":" + level] = onOver;
            PISObject pis = Prop("Prop", "scene/tree", 1), none = Prop("None", "none", 0), gone = Prop("Gone", "gone", 2);
            Prop("High", "high", 3);
            // Six 0.5 s frames reach 3.0 s, so nothing has been asked yet.
            Steps(6, 0.5f); // Start at 0.5: the wait ends at 3.5
            Assert.Empty(asked);
            Engine.Step(0.5f);
            // The SortedSet orders the keys so the check does not depend on request order.
            Assert.Equal(new[] { "gone:2", "none:0", "scene/tree:1" }, new SortedSet<string>(asked.Keys));
            // The load hook is invoked by hand with a built prefab, standing in for a finished
            // load.
            asked["scene/tree:1"]("scene/tree", TreePrefab(), null, false);
            Transform tree = pis.transform.GetChild(0);
            // The loaded copy sits at the prop's origin and its root renderer takes the prop's own
            // lightmap index and offset.
            Assert.True(tree.localPosition == Vector3.zero && tree.renderer.lightmapIndex == 3 && tree.renderer.lightmapTilingOffset == new Vector4(0.5f, 0.5f, 0.25f, 0.25f));
            Assert.True(tree.Find("Leaf").renderer.lightmapIndex == 4 && tree.Find("Leaf").renderer.lightmapTilingOffset == new Vector4(1f, 1f, 0f, 0f));
            Assert.Equal(5, tree.Find("Group/Branch").renderer.lightmapIndex); // under an inactive child
            Assert.Equal(-1, tree.Find("Bark").renderer.lightmapIndex); // no entry: kept
            // The prop's layer is set on the copy and on its inactive Group.
            Assert.True(tree.gameObject.layer == 9 && tree.Find("Group").gameObject.layer == 9);
            asked["none:0"]("none", null, null, false);
            // A null asset is logged by path and adds no child.
            Assert.True(logs.Contains("load file is null!none") && none.transform.childCount == 0);
            Object.DestroyImmediate(gone.gameObject);
            // Any exception from the callback would fail the test here, and any logged error would
            // fail it at Dispose.
            asked["gone:2"]("gone", Obj("Rock"), null, false); // a late load for a destroyed object: nothing is thrown
        }
    }
}
