/*
 * Drives the scroll lists UIScrollCircular and UIScrollCurve, and the drag helpers that forward
 * input to them, through drag, release, coast and snap while stepping the engine clock.
 * ScrollListTest records every non-Log message in logged. On Dispose it unhooks that handler and
 * puts Screen back to 960×640, since some cases change it. Each list is built on an inactive
 * GameObject, configured, then activated, so the component is first enabled with its full setup.
 * The expected numbers fit a drag rate of 0.6 degrees per pixel on a ring and 0.0016 of curve time
 * per pixel on a curve.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    /// <summary>Counts OnEnable, to see a refresh toggle.</summary>
    public class ScrollListEnableCounter : MonoBehaviour
    {
        public int count;
        /// <summary>
        /// Each OnEnable adds one, so every time the ring deactivates and reactivates an item shows
        /// as one more.
        /// </summary>
        void OnEnable() { count++; }
    }

    public abstract class ScrollListTest : WorldTest
    {
        protected readonly List<string> logged = new List<string>();

        /// <summary>
        /// Hooked for each test instance and removed again in Dispose.
        /// </summary>
        protected ScrollListTest() { Application.logMessageReceived += OnLog; }

        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            // Layout cases set other screen sizes, and this reset keeps later cases on 960×640.
            Screen.width = 960;
            Screen.height = 640;
            base.Dispose();
        }

        void OnLog(string text, string stack, LogType type)
        {
            // Warnings, errors and exceptions are kept with their type as a prefix, e.g. "Error:
            // ..."; plain logs are ignored.
            if (type != LogType.Log) logged.Add(type + ": " + text);
        }

        protected static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        protected static void Near(float value, float target)
        {
            // A tolerance of 0.01 absorbs float drift in angles and positions.
            Assert.Equal(target, value, 0.01f);
        }
    }

    public class ScrollListCircularTests : ScrollListTest
    {
        /// <summary>A ring of count child items, radius 100, 30 degrees apart.</summary>
        static UIScrollCircular Ring(int count, Action<UIScrollCircular> setup, Action<GameObject> item = null)
        {
            GameObject go = new GameObject("Ring");
            // Kept inactive until setup has run, so the component's first enable sees its final
            // fields and items.
            go.SetActive(false);
            UIScrollCircular ring = go.AddComponent<UIScrollCircular>();
            ring.radius = 100;
            ring.intervalAngle = 30;
            for (int i = 0; i < count; i++)
            {
                GameObject it = Child(go, "Item" + i);
                // Runs before the item is added to the list, e.g. to attach an enable counter.
                item?.Invoke(it);
                ring.list.Add(new UIScrollCircular.ObjParameter { tran = it.transform });
            }
            setup(ring);
            go.SetActive(true);
            return ring;
        }

        static Transform Item(UIScrollCircular ring, int i) { return ring.list[i].tran; }

        static void At(Transform t, Vector2 centre, float degrees)
        {
            // The expected point at this many degrees on a radius-100 circle round centre,
            // matching ring.radius.
            float r = degrees * Mathf.PI / 180f;
            Near(t.localPosition.x, centre.x + Mathf.Cos(r) * 100);
            Near(t.localPosition.y, centre.y + Mathf.Sin(r) * 100);
        }

        [Fact]
        public void Ring_LaysOutFromInitAngle_DragTurns_ReleaseCoastsAndSnapsOnce()
        {
            Vector2 c = new Vector2(10, 20);
            // Items step 30 degrees clockwise from initAngle 90: item 1 at 60, item 4 at 90 − 4 ×
            // 30 = −30.
            UIScrollCircular ring = Ring(5, r => { r.initAngle = 90; r.adsorbentAngle = 90; r.maxAngle = 90; r.centerCircle = c; },
                it => it.AddComponent<ScrollListEnableCounter>());
            int finished = 0;
            EventDelegate.Add(ring.OnFinished, () => finished++);
            ScrollListEnableCounter refresh = Item(ring, 0).GetComponent<ScrollListEnableCounter>();

            Engine.Step(0.05f);
            At(Item(ring, 0), c, 90);
            At(Item(ring, 1), c, 60);
            At(Item(ring, 4), c, -30);
            // The first layout counts as one finished snap and re-enables the items once more
            // after activation, hence 2.
            Assert.Equal(1, finished);
            Assert.Equal(2, refresh.count);

            // A −10 px drag turns 6 degrees: item 0 goes from 90 to 96.
            ring.Drag(new Vector2(-10, 0));
            At(Item(ring, 0), c, 96);
            ring.Press(false);
            Engine.Step(0.05f);
            // The first coast frame adds 1.5 × the last drag turn, 9, and each later frame adds
            // 0.9 of the one before, 8.1.
            Near(ring.currrentAngle, 105);
            Engine.Step(0.05f);
            Near(ring.currrentAngle, 113.1f);

            Assert.True(Engine.StepUntil(() => finished == 2, 0.05f, 100));
            // The snap lands on a multiple of adsorbentAngle 90, with item 3 at 180 − 3 × 30 = 90.
            Assert.Equal(180f, ring.currrentAngle);
            At(Item(ring, 3), c, 90);
            // Finishing the snap re-enables the items once more.
            Assert.Equal(3, refresh.count);
            Engine.StepUntil(() => false, 0.05f, 3);
            // Further frames raise no more OnFinished.
            Assert.Equal(2, finished);

            // A press while the ring snaps back stops the snap.
            ring.StartMove(-12);
            ring.Press(false);
            Engine.StepUntil(() => false, 0.05f, 2);
            // Two frames into the move the ring is at 173, and the press holds it there.
            Near(ring.currrentAngle, 173);
            ring.Press(true);
            Engine.Step(0.05f);
            Near(ring.currrentAngle, 173);
            Assert.Empty(logged);
        }

        [Fact]
        public void Drag_SignFollowsDragDirectionAndIsAddRightOrDown_AndCoastKeepsIt()
        {
            UIScrollCircular ring = Ring(3, r => r.maxAngle = 90);
            Engine.Step(0.05f);
            ring.Drag(new Vector2(10, 0));
            // A rightward 10 px horizontal drag subtracts 6 degrees.
            Near(ring.currrentAngle, -6);
            ring.dragDirecton = UIScrollCircular.DragDirectionValue.Vertical;
            ring.Drag(new Vector2(0, 10));
            // In vertical mode (0, 10) adds the 6 back.
            Near(ring.currrentAngle, 0);
            // Clearing isAddRightOrDown flips the sign, so the same (0, 10) now subtracts.
            ring.isAddRightOrDown = false;
            ring.Drag(new Vector2(0, 10));
            Near(ring.currrentAngle, -6);
            ring.Drag(new Vector2(0, -20));
            // (0, −20) adds 12, from −6 to 6.
            Near(ring.currrentAngle, 6);
            ring.Press(false);
            Engine.Step(0.05f);
            // The release coasts on in the drag's direction: 1.5 × 12 = 18 takes 6 to 24.
            Near(ring.currrentAngle, 24);
            ring.Press(true);
            Engine.Step(0.05f);
            // Press(true) stops the coast.
            Near(ring.currrentAngle, 24);
        }

        [Fact]
        public void Coast_StopsOnceTheRingLeavesItsRange_ThenSnapsAtMostAdsorbentOffsetAFrame()
        {
            // Extended, 3 items 30 apart, 0..30: the ring may turn from 0 to 90.
            UIScrollCircular ring = Ring(3, r => { r.maxAngle = 30; r.adsorbentOffset = 5; });
            Engine.Step(0.05f);
            ring.Drag(new Vector2(-100, 0));
            // −100 px turns 60 degrees.
            Near(ring.currrentAngle, 60);
            ring.Press(false);
            Engine.Step(0.05f);
            // The first coast frame jumps to 150, outside 0..90, and the coast stops there.
            Near(ring.currrentAngle, 150);
            float last = ring.currrentAngle;
            for (int i = 0; i < 30; i++)
            {
                Engine.Step(0.05f);
                // The return toward the range moves at most adsorbentOffset 5 per frame and never
                // goes past 150.
                Assert.True(Mathf.Abs(ring.currrentAngle - last) <= 5.001f);
                Assert.True(ring.currrentAngle <= 150.001f);
                last = ring.currrentAngle;
            }
            // It settles on 60.
            Assert.Equal(60f, ring.currrentAngle);

            // Contain, 0..90: item 2 stays at or above 0, so the ring turns within 60..90.
            UIScrollCircular wide = Ring(3, r => { r.extended = UIScrollCircular.ExtendedMode.Contain; r.maxAngle = 90; r.initAngle = 90; r.adsorbentAngle = 30; });
            // Contain, 30..60, narrower than the items: they cover it, so the ring turns within 60..90.
            UIScrollCircular narrow = Ring(3, r => { r.extended = UIScrollCircular.ExtendedMode.Contain; r.minAngle = 30; r.maxAngle = 60; r.adsorbentAngle = 30; });
            // Twelve items round the whole circle, 0..90: the ring may turn from 0 to 420.
            UIScrollCircular full = Ring(12, r => r.maxAngle = 90);
            Engine.Step(0.05f);
            wide.Drag(new Vector2(10, 0));
            narrow.Drag(new Vector2(-10, 0));
            full.Drag(new Vector2(-100, 0));
            wide.Press(false);
            narrow.Press(false);
            full.Press(false);
            Engine.StepUntil(() => false, 0.05f, 2);
            // full coasts on to 231 after two frames, since its range reaches 420.
            Near(full.currrentAngle, 231);
            Engine.StepUntil(() => false, 0.05f, 20);
            // wide and narrow are held inside their 60..90 ranges.
            Near(wide.currrentAngle, 60);
            Near(narrow.currrentAngle, 90);
        }

        [Fact]
        public void LimitAngle_SnapsToTheLimitOutsideIt_AndToTheNearestItemInside()
        {
            // Limits 10..120 with 3 items 30 apart: the ring rests between 10 and 60.
            UIScrollCircular ring = Ring(3, r => { r.maxAngle = 90; r.isLimitAngle = true; r.minLimitAngle = 10; r.maxLimitAngle = 120; });
            Engine.StepUntil(() => false, 0.05f, 5);
            // Starting at 0, below minLimitAngle 10, the ring snaps up to 10.
            Assert.Equal(10f, ring.currrentAngle);

            ring.Drag(new Vector2(-150, 0));
            ring.Drag(new Vector2(-1, 0));
            // 151 px turns 90.6 degrees: 10 + 90.6 = 100.6.
            Near(ring.currrentAngle, 100.6f);
            ring.Press(false);
            Engine.StepUntil(() => false, 0.05f, 20);
            // 100.6 is past the top of the resting range, so it snaps to 60.
            Assert.Equal(60f, ring.currrentAngle);

            ring.Drag(new Vector2(35, 0));
            ring.Drag(new Vector2(-1, 0));
            // 35 px back subtracts 21, then 1 px adds 0.6: 60 − 21 + 0.6 = 39.6.
            Near(ring.currrentAngle, 39.6f);
            ring.Press(false);
            Engine.StepUntil(() => false, 0.05f, 20);
            // Inside the range it snaps to the nearest item angle, 30.
            Assert.Equal(30f, ring.currrentAngle);

            // Counter-clockwise, adsorbent 90: the same limits, the items running the other way.
            UIScrollCircular ccw = Ring(3, r => { r.clockWise = false; r.maxAngle = 90; r.adsorbentAngle = 90; r.isLimitAngle = true; r.minLimitAngle = 10; r.maxLimitAngle = 120; });
            Engine.StepUntil(() => false, 0.05f, 5);
            // Counter-clockwise, it also starts at the lower limit of 10.
            Assert.Equal(10f, ccw.currrentAngle);
            ccw.Drag(new Vector2(-49, 0));
            ccw.Drag(new Vector2(-1, 0));
            ccw.Press(false);
            Engine.StepUntil(() => false, 0.05f, 20);
            // 50 px turns 30 degrees, from 10 to 40, and the snap settles on 30.
            Assert.Equal(30f, ccw.currrentAngle);
        }

        [Fact]
        public void Layout_PivotMovesTheCentreByHalfTheVirtualScreen_AndCounterClockwiseRunsTheOtherWay()
        {
            Screen.width = 1920;
            Screen.height = 1080;
            Make<Camera>("UICamera");
            UIScrollCircular ring = Ring(3, r => { r.pivot = UIWidget.Pivot.TopLeft; r.clockWise = false; r.minAngle = -60; });
            Engine.Step(0.05f);
            // The UI screen is 640 high, so 1920×1080 becomes 1920 × 640/1080 ≈ 1137.8 wide.
            // TopLeft puts the centre at minus half that width and at +320.
            Vector2 c = new Vector2(-1920 * (640f / 1080) / 2, 320);
            Near(ring.centerCircle.x, c.x);
            Near(ring.centerCircle.y, c.y);
            At(Item(ring, 0), c, 0);
            // Counter-clockwise, the items run upward: item 0 at 0 and item 2 at 2 × 30 = 60.
            At(Item(ring, 2), c, 60);

            UIScrollCircular bottom = Ring(2, r => r.pivot = UIWidget.Pivot.BottomRight);
            Engine.Step(0.05f);
            // BottomRight mirrors both offsets.
            Near(bottom.centerCircle.x, -c.x);
            Near(bottom.centerCircle.y, -320);
            Assert.Empty(logged);
        }
    }

    public class ScrollListRoleInfoTests : ScrollListTest
    {
        RoleInfoWindowData info;
        UIScrollCircular ring;
        readonly List<Vector3> clicks = new List<Vector3>();
        int finished;

        /// <summary>The role-info window with all its side buttons, and a ring of six role-info items of the right side.</summary>
        void Scene(Action<GameObject> item = null)
        {
            GameObject win = new GameObject("RoleInfo");
            win.SetActive(false);
            info = win.AddComponent<RoleInfoWindowData>();
            // Fills every OnClickBtn field of the window with a sprite and a hidden effect child,
            // so every side button exists for the drag code to toggle.
            foreach (FieldInfo f in typeof(RoleInfoWindowData).GetFields())
            {
                if (f.FieldType == typeof(RoleInfoWindowData.OnClickBtn))
                {
                    RoleInfoWindowData.OnClickBtn b = new RoleInfoWindowData.OnClickBtn();
                    b.backIcon = Child(win, f.Name).AddComponent<UISprite>();
                    b.effectBackIcon = Child(win, f.Name + "Effect");
                    b.effectBackIcon.SetActive(false);
                    f.SetValue(info, b);
                }
            }
            // The right-side effect parents start hidden, and a role-info drag is expected to show
            // them.
            info.rightCircleEffParObj = Child(win, "RightCircle");
            info.rightLiuGuangEffParObj = Child(win, "RightLiuGuang");
            info.rightCircleEffParObj.SetActive(false);
            info.rightLiuGuangEffParObj.SetActive(false);
            win.SetActive(true);

            GameObject go = new GameObject("Ring");
            go.SetActive(false);
            ring = go.AddComponent<UIScrollCircular>();
            ring.radius = 100;
            // Six items 60 apart go all the way round.
            ring.intervalAngle = 60;
            ring.initAngle = 90;
            ring.adsorbentAngle = 90;
            for (int i = 0; i < 6; i++)
            {
                GameObject it = Child(go, "Item" + i);
                UIDragScrollCircular drag = it.AddComponent<UIDragScrollCircular>();
                drag.isRoleInfo = true;
                // data points at the window GameObject, which holds the RoleInfoWindowData.
                drag.data = win;
                buttonIndexData index = it.AddComponent<buttonIndexData>();
                // onClickItem records whatever position a click passes on, for the click checks.
                index.index = 2;
                index.data = info;
                index.onClickItem = p => clicks.Add(p);
                item?.Invoke(it);
                ring.list.Add(new UIScrollCircular.ObjParameter { tran = it.transform });
            }
            go.SetActive(true);
            EventDelegate.Add(ring.OnFinished, () => finished++);
            // One step lays out the ring and raises the first OnFinished.
            Engine.Step(0.05f);
        }

        GameObject Item(int i) { return ring.list[i].tran.gameObject; }

        [Fact]
        public void RoleInfoDrag_TurnsTheRingFoundInParentsShowsTheSideEffects_ReleaseCoastsSnapsAndHidesThem()
        {
            Scene();
            Assert.Equal(1, finished);
            // The drag script found the ring among its parents.
            Assert.Same(ring, Item(0).GetComponent<UIDragScrollCircular>().circular);

            Item(0).SendMessage("OnPress", true);
            Item(0).SendMessage("OnDrag", new Vector2(-20, 0));
            // −20 px turns 12 degrees: 90 + 12 = 102.
            Near(ring.currrentAngle, 102);
            Assert.True(info.rightCircleEffParObj.activeSelf);
            // While dragging, the zhenbao button shows its effect and hides its plain icon.
            Assert.True(info.zhenbao.effectBackIcon.activeSelf);
            Assert.False(info.zhenbao.backIcon.gameObject.activeSelf);

            Item(0).SendMessage("OnPress", false);
            // Release restores the effects and icon at once, before any frame runs.
            Assert.False(info.rightCircleEffParObj.activeSelf);
            Assert.False(info.zhenbao.effectBackIcon.activeSelf);
            Assert.True(info.zhenbao.backIcon.gameObject.activeSelf);
            Engine.Step(0.05f);
            // The first coast frame adds 1.5 × 12 = 18.
            Near(ring.currrentAngle, 120);
            Assert.True(Engine.StepUntil(() => finished == 2, 0.05f, 100));
            // It snaps to 270, a multiple of adsorbentAngle 90.
            Assert.Equal(270f, ring.currrentAngle);

            // A press and drag while the ring snaps back stop the snap.
            ring.StartMove(12);
            Item(0).SendMessage("OnDrag", new Vector2(-1, 0));
            Item(0).SendMessage("OnPress", false);
            Engine.StepUntil(() => false, 0.05f, 2);
            Item(0).SendMessage("OnPress", true);
            Item(0).SendMessage("OnDrag", new Vector2(-10, 0));
            Engine.Step(0.05f);
            // The drag adds 6 on top of where the move had reached, and the snap motion does not
            // resume.
            Near(ring.currrentAngle, 283.6f);
            Assert.Empty(logged);
        }

        [Fact]
        public void WhilePlaying_NoDragIsTaken_AndAClickPassesTheMouseOnlyWhenNotPlaying()
        {
            Scene();
            // While IsPlayIng is set, drags neither turn the ring nor show the effects.
            info.IsPlayIng = true;
            Item(0).SendMessage("OnPress", true);
            Item(0).SendMessage("OnDrag", new Vector2(-20, 0));
            Assert.Equal(90f, ring.currrentAngle);
            Assert.False(info.rightCircleEffParObj.activeSelf);
            Item(0).SendMessage("OnPress", false);
            Engine.StepUntil(() => false, 0.05f, 5);
            Assert.Equal(90f, ring.currrentAngle);

            // A click passes Input.mousePosition to onClickItem only when IsPlayIng is clear.
            Input.mousePosition = new Vector3(120, 300, 0);
            Item(0).SendMessage("OnClick");
            Assert.Empty(clicks);
            info.IsPlayIng = false;
            Item(0).SendMessage("OnClick");
            Assert.Equal(new[] { new Vector3(120, 300, 0) }, clicks);
            Assert.Empty(logged);
        }

        [Fact]
        public void OnlyARoleInfoDragLetsTheNextReleaseThrough()
        {
            // Only Item1 is not a role-info item.
            Scene(it => it.GetComponent<UIDragScrollCircular>().isRoleInfo = it.name != "Item1");
            Item(1).SendMessage("OnPress", true);
            Item(1).SendMessage("OnDrag", new Vector2(-20, 0));
            Near(ring.currrentAngle, 102);
            Item(1).SendMessage("OnPress", false);
            Engine.StepUntil(() => false, 0.05f, 10);
            // Its drag turned the ring, but its release was held back: no coast and no snap.
            Near(ring.currrentAngle, 102);
            Assert.Equal(1, finished);

            // A role-info drag passes one release; the next release without a drag is kept back.
            Item(0).SendMessage("OnDrag", new Vector2(-1, 0));
            Item(0).SendMessage("OnPress", false);
            Assert.True(Engine.StepUntil(() => finished == 2, 0.05f, 20));
            Assert.Equal(90f, ring.currrentAngle);
            ring.StartMove(12);
            Item(0).SendMessage("OnPress", false);
            Engine.StepUntil(() => false, 0.05f, 10);
            // StartMove(12) reaches 102, and a release with no drag before it is held back, so no
            // snap follows.
            Assert.Equal(102f, ring.currrentAngle);
        }
    }

    public class ScrollListCurveTests : ScrollListTest
    {
        /// <summary>Key points (0,0) (100,100) (200,100) (300,0), scale 0 to 1; child items with sprite, blur, label, drag script.</summary>
        static UIScrollCurve Curve(int count, Action<UIScrollCurve> setup = null)
        {
            GameObject go = new GameObject("Curve");
            // Kept inactive until setup has run, like Ring.
            go.SetActive(false);
            UIScrollCurve curve = go.AddComponent<UIScrollCurve>();
            // The base depth; the later depth checks expect 30, 29 and 20 for the focus sprite,
            // its blur and the others.
            curve.depth = 10;
            float[] y = { 0, 100, 100, 0 };
            for (int k = 0; k < 4; k++)
            {
                // With these points the positions At expects are x = 300t and y = 300t(1 − t), and
                // the scale is t.
                curve.list.Add(new UIScrollCurve.KeyPoint { keyPointPos = new Vector2(100 * k, y[k]), keyPointScale = new Vector2(k / 3f, k / 3f) });
            }
            for (int i = 0; i < count; i++)
            {
                GameObject it = Child(go, "Item" + i);
                it.AddComponent<UIDragScrollCurve>();
                UISprite sharp = Child(it, "Sprite").AddComponent<UISprite>();
                sharp.depth = 1;
                UISprite blur = Child(it, "Blur").AddComponent<UISprite>();
                Child(it, "Label").AddComponent<UILabel>().depth = 2;
                // The sharp sprite, the blur and the label each get their own depth, so the focus
                // rules can be seen on each.
                curve.objList.Add(new UIScrollCurve.CurveObj { obj = it, sprite = sharp, blurSprite = blur });
            }
            setup?.Invoke(curve);
            go.SetActive(true);
            return curve;
        }

        /// <summary>At curve time t an item sits at (300t, 300t(1-t)).</summary>
        static void At(GameObject item, float t)
        {
            Near(item.transform.localPosition.x, 300 * t);
            Near(item.transform.localPosition.y, 300 * t * (1 - t));
        }

        static GameObject Obj(UIScrollCurve c, int i) { return c.objList[i].obj; }

        [Fact]
        public void Curve_PlacesItems_SetsTheFocus_DragMoves_ReleaseCoastsAndSnaps()
        {
            Make<Camera>("UICamera", null, c => c.orthographic = true);
            UIScrollCurve curve = Curve(3);
            List<object> events = new List<object>();
            EventDelegate.Add(curve.OnFinished, () => events.Add("finished"));
            curve.onChange = go => events.Add(go);
            Engine.Step(0.01f);
            // Items start 0.1 apart going back from 0, with item 2 at −0.2; item 0 at t 0 has
            // scale 0.
            At(Obj(curve, 0), 0f);
            At(Obj(curve, 2), -0.2f);
            Assert.Equal(Vector3.zero, Obj(curve, 0).transform.localScale);

            curve.OnSetAdsorbentObj(Obj(curve, 1));
            // Setting the focus snaps item 1 to 0.5, then raises OnFinished followed by onChange.
            Assert.True(Engine.StepUntil(() => events.Count == 2, 0.01f, 30));
            Assert.Equal(new object[] { "finished", Obj(curve, 1) }, events);
            Assert.Same(Obj(curve, 1), curve.GetAdsorbentObj());
            At(Obj(curve, 1), 0.5f);
            // Item 2 sits 0.1 back at 0.4, with scale 0.4.
            At(Obj(curve, 2), 0.4f);
            Near(Obj(curve, 2).transform.localScale.x, 0.4f);

            UIScrollCurve.CurveObj focus = curve.objList[1], other = curve.objList[0];
            // Only the focus shows its white sharp sprite and its label; the others show their
            // grey blur sprite with the sharp sprite and label at alpha 0.
            Assert.Equal(30, focus.sprite.depth);
            Assert.Equal(29, focus.blurSprite.depth);
            Assert.Equal(20, other.sprite.depth);
            Assert.Equal(Color.white, focus.sprite.color);
            Assert.Equal(0f, focus.blurSprite.alpha);
            Assert.Equal(0f, other.sprite.alpha);
            Assert.Equal(Color.gray, other.blurSprite.color);
            Assert.Equal(0f, other.obj.GetComponentsInChildren<UILabel>()[0].alpha);
            Assert.Equal(1f, focus.obj.GetComponentsInChildren<UILabel>()[0].alpha);

            Obj(curve, 1).SendMessage("OnPress", true);
            Obj(curve, 1).SendMessage("OnDrag", new Vector2(10, 0));
            // 10 px moves the item 0.016 along the curve.
            At(Obj(curve, 1), 0.516f);
            Obj(curve, 1).SendMessage("OnPress", false);
            Engine.Step(0.01f);
            // The first coast frame adds 0.0162.
            At(Obj(curve, 1), 0.5322f);
            Assert.True(Engine.StepUntil(() => events.Count == 4, 0.01f, 200));
            // The snap lands on item 2, which onChange reports.
            Assert.Equal(new object[] { "finished", Obj(curve, 2) }, events.GetRange(2, 2));
            Assert.Same(Obj(curve, 2), curve.GetAdsorbentObj());
            At(Obj(curve, 2), 0.5f);
            Near(Obj(curve, 2).transform.localScale.y, 0.5f);
            Assert.Equal(Vector3.zero, Obj(curve, 1).transform.localScale);

            // A press while the curve snaps stops the snap.
            curve.OnSetAdsorbentObj(Obj(curve, 0));
            Engine.Step(0.01f);
            // In one frame toward item 0, item 2 reaches 0.45, and the press holds it there.
            At(Obj(curve, 2), 0.45f);
            Obj(curve, 2).SendMessage("OnPress", true);
            Engine.Step(0.01f);
            At(Obj(curve, 2), 0.45f);
            Assert.Empty(logged);
        }

        [Fact]
        public void Range_ContainDrawsOnlyInsideIt_StartBCRestartsFromZeroOrOne_ReleaseOutsideStopsTheCoast()
        {
            Make<Camera>("UICamera");
            UIScrollCurve contain = Curve(3, c => c.extended = UIScrollCurve.ExtendedMode.Contain);
            UIScrollCurve extended = Curve(3);
            Engine.Step(0.01f);
            Assert.Equal(Vector3.zero, Obj(contain, 0).transform.localPosition);
            At(Obj(extended, 0), 0f);

            // StartBC(false) restarts with item 0 at t 1 and the others behind it, item 2 at 0.8.
            contain.StartBC(false);
            extended.StartBC(false);
            Engine.Step(0.01f);
            At(Obj(contain, 0), 1f);
            At(Obj(contain, 2), 0.8f);
            contain.StartBC(true);
            Engine.Step(0.01f);
            At(Obj(contain, 0), 1f);

            // Extended runs 0..1.2: a release near its end leaves it in four ticks and snaps back.
            int finished = 0;
            EventDelegate.Add(extended.OnFinished, () => finished++);
            // This drag has no press before it; its release still coasts the list toward the end
            // of its range.
            Obj(extended, 0).SendMessage("OnDrag", new Vector2(50, 0));
            Obj(extended, 0).SendMessage("OnPress", false);
            Assert.True(Engine.StepUntil(() => finished == 1, 0.01f, 25));
            Assert.Same(Obj(extended, 2), extended.GetAdsorbentObj());
            At(Obj(extended, 2), 0.5f);

            extended.StartBC(true);
            Engine.Step(0.01f);
            // StartBC(true) puts item 0 back at t 0.
            At(Obj(extended, 0), 0f);
            Assert.Empty(logged);
        }

        [Fact]
        public void Layout_PivotShiftsAndRoundsTheKeyPoints_InactiveItemsTakeNoSlot()
        {
            Screen.width = 1136;
            Make<Camera>("UICamera", null, c => c.orthographic = true);
            UIScrollCurve curve = Curve(3, c =>
            {
                c.pivot = UIWidget.Pivot.BottomLeft;
                c.list[1].keyPointPos = new Vector2(100.4f, 99.6f);
                c.objList[1].obj.SetActive(false);
            });
            Engine.Step(0.01f);
            // With a 640 high screen, 1136 wide, BottomLeft shifts the key points by (−568, −320).
            Assert.Equal(new Vector2(-568, -320), curve.list[0].keyPointPos);
            // (100.4, 99.6) is rounded to (100, 100) before the shift.
            Assert.Equal(new Vector2(-468, -220), curve.list[1].keyPointPos);
            Near(Obj(curve, 0).transform.localPosition.x, -568);
            // The inactive item 1 takes no slot, so item 2 is next, 0.1 back: 30 px left of item
            // 0.
            Near(Obj(curve, 2).transform.localPosition.x, -568 - 30);
            // The inactive item is left at the origin.
            Assert.Equal(Vector3.zero, Obj(curve, 1).transform.localPosition);

            curve.OnSetAdsorbentObj(2);
            Engine.StepUntil(() => false, 0.01f, 20);
            Assert.Same(Obj(curve, 2), curve.GetAdsorbentObj());
            // Item 2 ends 180 px right of the first key point.
            Near(Obj(curve, 2).transform.localPosition.x, -568 + 180);
            Assert.Equal(30, curve.objList[2].sprite.depth);
            Assert.Equal(10, curve.objList[0].sprite.depth);
            // The inactive item keeps its own depth of 1.
            Assert.Equal(1, curve.objList[1].sprite.depth);
            Assert.Empty(logged);
        }

        [Fact]
        public void Errors_FewerThanTwoKeyPointsLogsAndDoesNothing_UnknownObjectChangesNothing()
        {
            Make<Camera>("UICamera");
            UIScrollCurve curve = Curve(2);
            int finished = 0;
            EventDelegate.Add(curve.OnFinished, () => finished++);
            Engine.Step(0.01f);
            // An object that is not in objList is ignored: no snap and no OnFinished.
            curve.OnSetAdsorbentObj(new GameObject("Stranger"));
            Engine.StepUntil(() => false, 0.01f, 5);
            Assert.Equal(0, finished);

            // Leaves a single key point.
            curve.list.RemoveRange(1, 3);
            curve.StartBC(false);
            // StartBC logs one error whose message starts with the given prefix and moves nothing.
            Assert.Single(logged);
            Assert.StartsWith("Error: 关键点个数不足", logged[0]);
            Engine.StepUntil(() => false, 0.01f, 5);
            At(Obj(curve, 0), 0f);
            // Later frames log nothing more.
            Assert.Single(logged);
        }
    }

    public class ScrollListReenableTests : ScrollListTest
    {
        [Fact]
        public void OnEnable_WithAutoFindAndNoListSet_FindsTheListAgain()
        {
            Make<Camera>("UICamera");
            UIScrollCircular ringA = Make<UIScrollCircular>("RingA");
            UIScrollCircular ringB = Make<UIScrollCircular>("RingB");
            UIDragScrollCircular onRing = Make<UIDragScrollCircular>("Item", ringA.transform);
            UIScrollCurve curveA = Make<UIScrollCurve>("CurveA");
            UIScrollCurve curveB = Make<UIScrollCurve>("CurveB");
            UIDragScrollCurve onCurve = Make<UIDragScrollCurve>("Item", curveA.transform);
            Engine.Step(0.05f);
            // Each drag script found the list among its parents on the first step.
            Assert.Same(ringA, onRing.circular);
            Assert.Same(curveA, onCurve.curve);

            // With the fields cleared and each item moved under the other list, disabling and
            // re-enabling the item makes it look up its new parent.
            onRing.circular = null;
            onCurve.curve = null;
            onRing.transform.parent = ringB.transform;
            onCurve.transform.parent = curveB.transform;
            onRing.gameObject.SetActive(false);
            onCurve.gameObject.SetActive(false);
            onRing.gameObject.SetActive(true);
            onCurve.gameObject.SetActive(true);
            Assert.Same(ringB, onRing.circular);
            Assert.Same(curveB, onCurve.curve);
        }
    }
}
