/*
 * Tests for UI alignment, wrapping, viewport, billboard, drag-camera, movie-camera and map-camera
 * components. Each test builds objects, steps the engine with Engine.Step, and checks the
 * resulting transforms, rects and sizes against hand-worked numbers. Every test starts with a
 * 960x640 screen, because every pixel expectation depends on it. Every test also starts with empty
 * warning and error lists, filled from the Unity log, so tests can count warnings and errors. The
 * Map helper builds a grid of realm nodes that the RealmNodePath tests move the camera across.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Style = UIAlignment.Style;

namespace AssemblyCSharp.Tests
{
    public class LayoutCameraTests : WorldTest
    {
        /// <summary>
        /// Widget puts each widget on this layer and UiCamera culls only this layer, so the UI
        /// camera is the one that renders the widget's layer.
        /// </summary>
        const int UiLayer = 5;
        /// <summary>
        /// Filled by OnLog; xUnit makes a new instance of the class for each test, so the counts
        /// asserted are per test.
        /// </summary>
        readonly List<string> warnings = new List<string>();
        readonly List<string> errors = new List<string>();

        public LayoutCameraTests()
        {
            // With a 640 pixel height, the UI camera's orthographicSize of 320 gives one world
            // unit per pixel; the expected positions below rely on that.
            Screen.width = 960;
            Screen.height = 640;
            Application.logMessageReceived += OnLog;
        }

        public override void Dispose()
        {
            // Unhooked before base.Dispose so nothing logged later lands in a finished test's
            // lists.
            Application.logMessageReceived -= OnLog;
            base.Dispose();
            // Screen size is static; the resize test sets the width to 1280, and this restores it
            // for later tests.
            Screen.width = 960;
            Screen.height = 640;
        }

        void OnLog(string text, string stack, LogType type)
        {
            // Plain Log messages are ignored, warnings go to warnings, and every other type
            // (error, assert, exception) goes to errors.
            if (type != LogType.Log)
            {
                (type == LogType.Warning ? warnings : errors).Add(text);
            }
        }

        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        {
            // Compares by Euclidean distance, so the tolerance bounds the whole vector, not each
            // component.
            Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
        }

        static void Near(Vector4 expected, Rect rect)
        {
            // x, y and width are packed into a Vector3 with a tolerance of 1e-4; height is checked
            // separately to 4 decimal places.
            Near(V(expected.x, expected.y, expected.z), V(rect.x, rect.y, rect.width), 1e-4f);
            Assert.Equal(expected.w, rect.height, 4);
        }

        static Vector3 V(float x, float y, float z = 0f)
        {
            return new Vector3(x, y, z);
        }

        static void Step()
        {
            // One frame of 0.02 s; time-based movement in the tests below uses Steps or larger
            // Engine.Step values instead.
            Engine.Step(0.02f);
        }

        static void Steps(int frames, float dt)
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.Step(dt);
            }
        }

        // The UI layer's camera: one world unit a pixel.
        static Camera UiCamera()
        {
            // Placed at the origin, so the screen centre maps to world (0, 0): a 960x640 screen
            // spans x -480..480 and y -320..320.
            return Make<Camera>("UI Camera", null, c =>
            {
                c.orthographic = true;
                c.orthographicSize = 320f;
                c.cullingMask = 1 << UiLayer;
                c.transform.position = V(0, 0, -100);
                c.gameObject.AddComponent<UICamera>();
            });
        }

        // A 100x50 centred sprite on the UI layer, then T.
        static T Widget<T>(string name, Vector3 position, Action<T> setup) where T : Component
        {
            GameObject go = new GameObject(name);
            // Kept inactive while components are added and setup runs, so their Awake and OnEnable
            // see the fields setup has set.
            go.SetActive(false);
            go.layer = UiLayer;
            // Only the height is set here; the 100 width used in the worked numbers is the
            // sprite's own default.
            go.AddComponent<UISprite>().height = 50;
            go.transform.position = position;
            T comp = go.AddComponent<T>();
            setup(comp);
            go.SetActive(true);
            return comp;
        }

        [Fact]
        public void UIAlignment_StartAlignsToItsLayersCameraOnceAndAgainOnScreenResize()
        {
            // This camera culls only layer 0, so it cannot see the widget's layer 5; the alignment
            // must pick the UI camera instead.
            Make<Camera>("World Camera", null, c => { c.orthographic = true; c.cullingMask = 1; });
            UiCamera();
            UIAlignment align = Widget<UIAlignment>("Corner", V(0, 0, 5), a =>
            {
                a.style = Style.TopRight;
                a.pixelOffset = V(10, 20);
            });
            Step();
            // The top right corner goes to (950, 620): the edge less pixelOffset.
            Near(V(420, 275, 5), align.transform.position);
            // With the default runOnlyOnce the component disables itself after aligning once.
            Assert.False(align.enabled);

            align.transform.position = V(0, 0, 5);
            Step();
            // Disabled, so a later move is left alone.
            Near(V(0, 0, 5), align.transform.position);

            // A resize re-aligns it: the right edge becomes 640 (320 times the 2:1 aspect), and
            // 640 - 10 - 50 = 580; the height is unchanged, so y stays 275.
            Screen.width = 1280;
            Step();
            Near(V(580, 275, 5), align.transform.position);
            Assert.Empty(errors);
        }

        [Fact]
        public void UIAlignment_EachStyleTakesItsSideCornerOrCentreLessPixelOffset()
        {
            UiCamera();
            Style[] styles = { Style.BottomLeft, Style.Left, Style.Center, Style.Bottom, Style.BottomMidleCenter, Style.TopMidleCenter, Style.None };
            // Worked for BottomLeft: -480 - 10 + 50 = -440 and -320 - 20 + 25 = -315. The offset
            // is subtracted on both sides of the screen, not moved inward. None leaves the
            // starting (7, 8) untouched.
            Vector3[] expected = { V(-440, -315), V(-440, -20), V(-10, -20), V(-10, -315), V(-10, -116), V(-10, 108), V(7, 8) };
            List<UIAlignment> aligned = new List<UIAlignment>();
            foreach (Style style in styles)
            {
                aligned.Add(Widget<UIAlignment>(style.ToString(), V(7, 8), a =>
                {
                    a.style = style;
                    a.pixelOffset = V(10, 20);
                }));
            }
            // MtCenterY: centred x, bottom y, then scaled by pixelOffset + 1.
            UIAlignment mt = Widget<UIAlignment>("Mt", Vector3.zero, a =>
            {
                a.style = Style.MtCenterY;
                // Traced: x is (0 - 1) * 2 = -2 and y is (-320 + 25 - 1) * 2 = -592.
                a.pixelOffset = V(1, 1);
            });
            UIAlignment follow = Widget<UIAlignment>("Follow", Vector3.zero, a =>
            {
                a.style = Style.Center;
                // Centred with zero offset, so it should sit at the origin every frame.
                a.runOnlyOnce = false;
            });
            Step();
            for (int i = 0; i < styles.Length; i++)
            {
                Near(expected[i], aligned[i].transform.position);
            }
            Near(V(-2, -592), mt.transform.position);

            // Not run once: it keeps following each frame.
            follow.transform.position = V(50, 50);
            Step();
            Near(Vector3.zero, follow.transform.position);
            // Stays enabled, unlike the run-once widgets above.
            Assert.True(follow.enabled);
        }

        [Fact]
        public void UIWrap_SizesItsSpriteToTheLabelAndCentresOnItPlusOffset()
        {
            UILabel title = Make<UILabel>("Title", null, l =>
            {
                l.text = "ABCD";
                // ResizeFreely lets the label size itself to its text, which the numbers below
                // take as 32x16.
                l.overflowMethod = UILabel.Overflow.ResizeFreely;
                l.transform.position = V(100, 50);
            });
            UIWrap wrap = Make<UIWrap>("Frame", null, w =>
            {
                w.gameObject.AddComponent<UISprite>();
                w.mTrans = title.transform;
                w.style = UIWrap.Style.Both;
                w.relativeSize = V(1.5f, 1);
                w.extraSize = V(10, 4);
                w.offSet = V(3, 5);
            });
            // Called directly rather than through a step, so sizing and placing happen at once.
            wrap.AdaptiveSize();
            UISprite frame = wrap.GetComponent<UISprite>();
            Assert.Equal(58, frame.width); // 1.5 * 32 + 10
            Assert.Equal(20, frame.height); // 16 + 4
            // The label's (100, 50) plus offSet (3, 5); the wrapped size doesn't change the
            // centre.
            Near(V(103, 55), wrap.transform.position);
        }

        [Fact]
        public void UIWrap_FixedAxesStayAndOnlyWrappedFreeAxesGetTheOffset()
        {
            UISprite icon = Make<UISprite>("Icon", null, s =>
            {
                s.width = 80;
                s.height = 40;
                s.transform.position = V(100, 50);
            });
            Func<UIWrap.Style, bool, bool, UIWrap> wrapOf = (style, fixX, fixY) => Make<UIWrap>("Wrap", null, w =>
            {
                w.gameObject.AddComponent<UISprite>();
                // Every wrap starts away from the icon, so any position that was left alone shows
                // up as (-20, -30).
                w.transform.position = V(-20, -30);
                w.mTrans = icon.transform;
                w.style = style;
                w.fixedPosX = fixX;
                w.fixedPosY = fixY;
                w.offSet = V(3, 5);
            });
            UIWrap[] wraps = { wrapOf(UIWrap.Style.Both, true, false), wrapOf(UIWrap.Style.Vertical, false, false),
                wrapOf(UIWrap.Style.Both, true, true), wrapOf(UIWrap.Style.None, false, false) };
            // Case by case: Both with fixedPosX takes 80x40; Vertical takes only the 40 height and
            // keeps the wrap's 100 width; Both with both axes fixed still takes 80x40; None keeps
            // 100x100.
            Vector3[] sizes = { V(80, 40), V(100, 40), V(80, 40), V(100, 100) }; // Vertical leaves the width
            // With fixedPosX, x stays at -20 while y becomes 50 + 5; Vertical moves to the icon's
            // x of 100 without the offset and y gets 55; with both axes fixed, or with None,
            // nothing moves.
            Vector3[] places = { V(-20, 55), V(100, 55), V(-20, -30), V(-20, -30) }; // Vertical: no x offset
            for (int i = 0; i < wraps.Length; i++)
            {
                wraps[i].AdaptiveSize();
                UISprite s = wraps[i].GetComponent<UISprite>();
                Near(sizes[i], V(s.width, s.height));
                Near(places[i], wraps[i].transform.position);
            }
        }

        [Fact]
        public void UIWrap_WithoutAWidgetScalesToTheBoundsOfTheControlsChildWidgets()
        {
            Transform group = new GameObject("Group").transform;
            group.position = V(10, 0);
            // With the group at x 10, the two 20-wide children span world x -50..70, so the bounds
            // are 120 wide and centred on x 10.
            Make<UITexture>("A", group, w => { w.width = 20; w.height = 20; w.transform.localPosition = V(-50, 0); });
            Make<UITexture>("B", group, w => { w.width = 20; w.height = 20; w.transform.localPosition = V(50, 0); });
            UIWrap wrap = Make<UIWrap>("Shade", null, w =>
            {
                w.transform.localScale = V(5, 5, 5);
                w.mTrans = group;
                w.style = UIWrap.Style.Horizontal;
                w.extraSize = V(2, 0);
                w.offSet = V(3, 5);
            });
            wrap.AdaptiveSize();
            // Bounds width 120 plus extraSize 2 gives an x scale of 122; y and z drop from 5 to 1.
            Near(V(122, 1, 1), wrap.transform.localScale); // the unwrapped axes go back to 1
            // Bounds centre x 10 plus offSet x 3; under Horizontal, y gets no offset.
            Near(V(13, 0), wrap.transform.position);
        }

        [Fact]
        public void UIViewport_SetsItsRectBetweenTheMarkersAndSizeFromTheRectHeight()
        {
            Transform topLeft = new GameObject("TopLeft").transform;
            Transform bottomRight = new GameObject("BottomRight").transform;
            topLeft.position = V(-7.5f, 5);
            bottomRight.position = V(7.5f, -5);
            Camera view = Make<Camera>("Minimap", null, c =>
            {
                c.orthographic = true;
                UIViewport v = c.gameObject.AddComponent<UIViewport>();
                v.fullSize = 2f;
                v.topLeft = topLeft;
                v.bottomRight = bottomRight;
            });
            Make<Camera>("Main", null, c =>
            {
                c.tag = "MainCamera";
                // At 10 units deep the view is 30 wide at the 960x640 aspect, so x -15..15 and y
                // -10..10 map to viewport 0..1.
                c.fieldOfView = 90f; // 10 units deep: 20 units high
                c.transform.position = V(0, 0, -10);
            });
            Step();
            // Markers at x -7.5..7.5 give (7.5 / 30) = 0.25 to 0.75, and y -5..5 gives 0.25 to
            // 0.75, so the rect is (0.25, 0.25, 0.5, 0.5).
            Near(new Vector4(0.25f, 0.25f, 0.5f, 0.5f), view.rect);
            // orthographicSize is fullSize times the rect height: 2 * 0.5 = 1.
            Assert.Equal(1f, view.orthographicSize, 4);

            bottomRight.position = V(15, -10);
            Step();
            // Moving the marker to (15, -10) puts the right edge at 1 and the bottom at 0, so
            // width and height are both 0.75, and the size becomes 2 * 0.75 = 1.5.
            Near(new Vector4(0.25f, 0f, 0.75f, 0.75f), view.rect);
            Assert.Equal(1.5f, view.orthographicSize, 4);
        }

        [Fact]
        public void SelectRoleBackgroundStretchesAndTBillBoardCopiesTheMainCamerasYaw()
        {
            Camera ui = Make<Camera>("UI Camera", null, c => c.rect = new Rect(0f, 0f, 0.5f, 1f));
            SelectRoleBackgroundUIStretch bg = Make<SelectRoleBackgroundUIStretch>("Bg", null, s => s.uiCamera = ui);
            Near(V(1.5f, 2, 1), bg.transform.localScale); // 480x640 pixels at 2/640

            Camera main = Make<Camera>("Main", null, c => { c.tag = "MainCamera"; c.transform.eulerAngles = V(30, 45); });
            TBillBoard tree = Make<TBillBoard>("Tree", null, b => b.transform.eulerAngles = V(10, 0, 5));
            Step();
            // The billboard keeps its own x and z angles and copies only the main camera's y
            // angle.
            Near(V(10, 45, 5), tree.transform.eulerAngles);
            main.transform.eulerAngles = V(30, 200);
            Step();
            Near(V(10, 200, 5), tree.transform.eulerAngles);
            // Camera.main only finds an enabled camera tagged MainCamera, so there is none and the
            // angles don't change.
            main.enabled = false; // no main camera: left as it is
            main.transform.eulerAngles = V(30, 90);
            Step();
            Near(V(10, 200, 5), tree.transform.eulerAngles);
        }

        static UIDraggableCamera FireCamera()
        {
            return Make<UIDraggableCamera>("Fire Camera", null, d =>
            {
                // One scroll unit moves the camera 10 units, so a scroll of 2 moves it 20.
                d.scrollWheelFactor = 10f;
                d.gameObject.AddComponent<Camera>();
                d.gameObject.AddComponent<PlayMovieCamera>();
            });
        }

        [Fact]
        public void UIDragCamera_ForwardsToTheCameraInItsParentsAndHoldsTheFireCamera()
        {
            UIDraggableCamera cam = FireCamera();
            UIDragCamera area = Make<UIDragCamera>("Drag Area", cam.transform, a => a.isFireUiView = true);
            // The drag area is a child of the camera's object and finds the UIDraggableCamera by
            // searching its parents.
            Assert.Same(cam, area.draggableCamera);
            Step();
            area.SendMessage("OnPress", true);
            area.SendMessage("OnDrag", new Vector2(-100f, 0f));
            area.SendMessage("OnScroll", 2f);
            Step();
            // The drag of -100 moves the camera +100 in x, and the scroll of 2 times 10 moves it
            // 20 in y; x 100 is not a grid step, and it stays there while pressed.
            Near(V(100, 20), cam.transform.localPosition); // held: not snapped

            area.SendMessage("OnPress", false);
            area.SendMessage("OnDrag", new Vector2(-10f, 0f)); // released: no move
            Step();
            // After release, x 100 snaps to 140, the nearest step in the 140-unit grid that the
            // PlayMovieCamera test shows.
            Near(V(140, 20), cam.transform.localPosition); // snapped to the grid
            // The only errors allowed come from changeLineButton, which is absent in this scene.
            Assert.DoesNotContain(errors, e => !e.Contains("changeLineButton"));
        }

        [Fact]
        public void UIDragCamera_DisabledStillHoldsTheFireCameraButForwardsNothing()
        {
            UIDraggableCamera cam = FireCamera();
            UIDragCamera area = Make<UIDragCamera>("Drag Area", cam.transform, a => a.isFireUiView = true);
            cam.transform.localPosition = V(100, 0);
            area.enabled = false;
            area.SendMessage("OnPress", true);
            area.SendMessage("OnScroll", 2f);
            Steps(3, 0.02f);
            // x 100 would snap to 140 if the camera were free, so staying at 100 shows the
            // disabled area still holds it, and the scroll was ignored.
            Near(V(100, 0), cam.transform.localPosition); // held, not scrolled
            area.enabled = true;
            // Re-enabled, but with no press recorded, so the drag does nothing.
            area.SendMessage("OnDrag", new Vector2(-10f, 0f)); // the press never reached it
            Steps(1, 0.02f);
            Near(V(100, 0), cam.transform.localPosition);
        }

        [Fact]
        public void PlayMovieCamera_ButtonsStep71AndUpdateSnapsAndClampsUnlessHeld()
        {
            PlayMovieCamera cam = Make<PlayMovieCamera>("Fire Camera");
            Action<bool, bool, float> click = (right, inRange, snapped) =>
            {
                // Checks the button's return, whether the move was in range, and then the snapped
                // x after one step.
                Assert.Equal(inRange, right ? cam.RightButtonClick() : cam.LeftButtonClick());
                Step();
                Assert.Equal(snapped, cam.transform.localPosition.x, 3);
            };
            Step();
            // Each click moves 71: 0 + 71 snaps to 140, 140 - 71 = 69 snaps to 0, and 0 - 71 snaps
            // to -140.
            click(true, true, 140); // 71 snaps up
            click(false, true, 0); // 69 snaps down
            click(false, true, -140); // -71 snaps away from 0
            cam.transform.localPosition = V(-280, 0);
            // From -280 a left click and from 1820 a right click return false, and the camera
            // stays put.
            click(false, false, -280); // -351 is clamped
            cam.transform.localPosition = V(1820, 0);
            click(true, false, 1820);

            cam.SetIsUpdatePos(true);
            cam.transform.localPosition = V(100, 0);
            Steps(20, 0.02f);
            // While SetIsUpdatePos(true) holds it, x 100 is neither snapped nor clamped.
            Assert.Equal(100f, cam.transform.localPosition.x, 3);
            cam.SetIsUpdatePos(false);
            Steps(20, 0.02f);
            Assert.Equal(140f, cam.transform.localPosition.x, 3);
            // changeLineButton (missing here) is invoked at the start, after the 5 steps and the release.
            Assert.Equal(7, errors.FindAll(e => e.Contains("PlayMovieCamera.changeLineButton")).Count);
        }

        // Realms x levels of nodes at (100 r, 20 l), each with a camera point and a firstPath.
        static RealmNodePath Map(int realms, int levels)
        {
            return Make<RealmNodePath>("Map Camera", null, p =>
            {
                // UpdateCameraPathNodeDir sets each camera point from its node and this direction,
                // for example node (100, 20) less (0, -10, 10) gives (100, 30, -10).
                p.gameObject.AddComponent<CameraPath>().cameraDir = V(0, -10, 10);
                for (int r = 0; r < realms; r++)
                {
                    RealmNodePath.CameraNodePath realm = new RealmNodePath.CameraNodePath();
                    for (int l = 0; l < levels; l++)
                    {
                        RealmNodePath.RealmNode node = new RealmNodePath.RealmNode();
                        node.node = new GameObject("Node" + r + l);
                        node.node.transform.position = V(100 * r, 20 * l);
                        node.cameraPath = new GameObject("Cam" + r + l).transform;
                        // A different yaw for each point lets the rotation checks tell the points
                        // apart.
                        node.cameraPath.rotation = Quaternion.Euler(0f, 90f * r + 10f * l, 0f);
                        node.firstPath = new GameObject("First" + r + l).transform;
                        node.firstPath.position = V(100 * r, 20 * l, -50);
                        realm.realmNodeList.Add(node);
                    }
                    p.cameraNodePath.Add(realm);
                }
                p.UpdateCameraPathNodeDir();
            });
        }

        static Transform CamPoint(RealmNodePath map, int realm, int level)
        {
            return map.cameraNodePath[realm].realmNodeList[level].cameraPath;
        }

        static void At(RealmNodePath map, int realm, int level)
        {
            Near(CamPoint(map, realm, level).position, map.transform.position);
        }

        static int[] Ends(RealmNodePath m)
        {
            return new[] { m.startRealmNode, m.startNodeLevel, m.endRealmNode, m.endNodeLevel };
        }

        [Fact]
        public void RealmNodePath_RunsTheCameraForwardAndBackAndResetsItToTheRestNode()
        {
            RealmNodePath map = Map(2, 3);
            Transform cam = map.transform;
            Near(V(100, 30, -10), CamPoint(map, 1, 1).position); // node minus cameraDir

            // With the fourth argument true, the path goes through the end node's firstPath; the
            // camera starts on the start point at once.
            Assert.True(map.RunPath(0, 0, 1, 1, true, null));
            At(map, 0, 0);
            Engine.Step(0.5f);
            // Halfway through the first one-second leg, the camera is halfway between the start
            // point and the firstPath (100, 20, -50).
            Near(Vector3.Lerp(CamPoint(map, 0, 0).position, V(100, 20, -50), 0.5f), cam.position);
            Engine.Step(0.5f);
            Near(V(100, 20, -50), cam.position); // the end node's firstPath
            Engine.Step(1f);
            At(map, 1, 1);
            // The final leg also takes one second, and the camera arrives with the end point's
            // rotation.
            Assert.True(cam.rotation == CamPoint(map, 1, 1).rotation);
            Assert.Equal(new[] { 0, 0, 1, 1 }, Ends(map));

            // With the fourth argument false there is no firstPath leg, so one second of steps is
            // enough to arrive.
            Assert.True(map.BackPath(0, 2, 1, 1, false, null));
            Assert.False(map.useTwoPath);
            Steps(2, 0.5f);
            At(map, 0, 2);
            Assert.Equal(new[] { 0, 2, 1, 1 }, Ends(map));

            map.restRealmNode = 1;
            map.restEndLevel = 2;
            // ResetMoveCamera places the camera on the rest node at once, without stepping.
            map.ResetMoveCamera();
            At(map, 1, 2);
            Assert.True(cam.rotation == CamPoint(map, 1, 2).rotation);
            Assert.Empty(warnings);
        }

        [Fact]
        public void RealmNodePath_BadIndexesWarnAndHandNothingUsableAndBackPathFallsBack()
        {
            RealmNodePath map = Map(2, 3);
            Transform cam = map.transform;
            Assert.True(map.RunPath(0, 0, 0, 2, false, null));
            Steps(2, 0.5f);
            // In order: a negative realm, realm 2 of 2, level 3 of 3, a negative level, and a
            // start equal to the end; each is refused with one warning.
            int[][] bad = { new[] { -1, 0, 0, 1 }, new[] { 0, 0, 2, 0 }, new[] { 0, 3, 0, 1 }, new[] { 0, 0, 1, -1 }, new[] { 0, 1, 0, 1 } };
            foreach (int[] b in bad)
            {
                Assert.False(map.RunPath(b[0], b[1], b[2], b[3], false, null));
            }
            Assert.Equal(5, warnings.Count);
            Engine.Step(0.5f);
            At(map, 0, 2);
            // Refused calls leave both the running position and the stored endpoints as they were.
            Assert.Equal(new[] { 0, 0, 0, 2 }, Ends(map));

            // Back with a bad index runs the kept path back; the endpoints stay.
            Assert.True(map.BackPath(1, 5, 0, 0, false, null));
            Assert.Equal(6, warnings.Count);
            Steps(2, 0.5f);
            At(map, 0, 0);
            Assert.Equal(2, map.endNodeLevel);

            // Start equal to end: the path handed over is nothing, so MoveForward refuses.
            map.startRealmNode = map.endRealmNode = 1;
            map.startNodeLevel = map.endNodeLevel = 1;
            // UpdateCameraPath warns when start equals end and gives the CameraPath nothing to
            // move along.
            map.UpdateCameraPath();
            Assert.Equal(7, warnings.Count);
            Assert.False(map.cameraPath.MoveForward());
            Assert.False(map.cameraPath.MoveBack());

            // Missing camera points are left out; with none left it is refused.
            map.cameraNodePath[1].realmNodeList[0].cameraPath = null;
            map.cameraNodePath[1].realmNodeList[2].cameraPath = null;
            // Both end points are null here: without the firstPath leg RunPath returns false; with
            // it, the camera is placed at once on the end node's firstPath (100, 40, -50).
            Assert.False(map.RunPath(1, 0, 1, 2, false, null));
            Assert.True(map.RunPath(1, 0, 1, 2, true, null)); // only the firstPath left
            Near(V(100, 40, -50), cam.position);
            Assert.Empty(errors);
        }

        [Fact]
        public void RealmNodePath_AutoMoveStepsALevelEveryTwoSecondsAndWrapsAfterLevelEight()
        {
            RealmNodePath map = Map(1, 3);
            map.AutoMoveCamera();
            // The first level is reached after one second, and the next after two more.
            Steps(2, 0.5f);
            At(map, 0, 1);
            Steps(4, 0.5f);
            At(map, 0, 2);
            Assert.Equal(new[] { 0, 1, 0, 2 }, Ends(map));
            // The move to level 3 warns once, as the map has only three levels, and the camera
            // stays on level 2.
            Steps(4, 0.5f); // no level 3: a warning, it stays
            At(map, 0, 2);
            Assert.Single(warnings);

            RealmNodePath big = Map(2, 10);
            big.endNodeLevel = 9;
            big.AutoMoveCamera();
            // With endNodeLevel 9, AutoMoveCamera sets the next move from realm 1 level 0 to level
            // 1.
            Assert.Equal(new[] { 1, 0, 1, 1 }, Ends(big));
            Steps(2, 0.5f);
            At(big, 1, 1);
        }

        [Fact]
        public void RealmNodePath_TestListRevertListAndLookTest()
        {
            RealmNodePath map = Map(2, 3);
            CameraPath path = map.cameraPath;
            map.testNodeList.Add(new RealmNodePath.Node { nodeIndex = 0, leveIndex = 2 });
            // A single entry is refused with a warning.
            Assert.False(map.UpdateTestListToCameraPath());
            Assert.Single(warnings);
            map.testNodeList.Add(new RealmNodePath.Node { nodeIndex = 1, leveIndex = 0 });
            map.testNodeList.Add(new RealmNodePath.Node { nodeIndex = 0, leveIndex = 1 });
            Assert.True(map.UpdateTestListToCameraPath());
            // The camera starts on the list's first entry (0, 2) and, after two seconds, reaches
            // the last one (0, 1).
            Assert.True(path.MoveForward());
            At(map, 0, 2);
            Steps(4, 0.5f);
            At(map, 0, 1);
            Assert.True(path.MoveBack());
            Engine.Step(1f);
            // Moving back, one second brings it to the middle entry (1, 0).
            At(map, 1, 0);

            // lookTest: looking along cameraDir while it moves; the reset clears it.
            path.lookTest = true;
            Assert.True(map.RunPath(0, 0, 1, 2, false, null));
            Engine.Step(0.5f);
            // cameraDir (0, -10, 10) points down and forward at 45 degrees, so the camera pitches
            // 45 while looking along it.
            Near(V(45, 0), map.transform.eulerAngles);
            map.ResetMoveCamera();
            Assert.False(path.lookTest);
            // The rest fields hold their defaults here, so the reset goes to 0, 0, but the running
            // move goes on.
            At(map, 0, 0);
            Assert.True(map.transform.rotation == CamPoint(map, 0, 0).rotation);
            Engine.Step(1f); // the move ends on its own rotation
            At(map, 1, 2);
            Assert.True(map.transform.rotation == CamPoint(map, 1, 2).rotation);

            map.restEndLevel = 3;
            map.ResetMoveCamera();
            map.restEndLevel = 0;
            map.restRealmNode = -1;
            map.ResetMoveCamera();
            // Level 3 and realm -1 each add a warning to the one from the single-entry list.
            Assert.Equal(3, warnings.Count);

            Transform first = CamPoint(map, 0, 0), second = CamPoint(map, 1, 1);
            // After RevertList the old (0, 0) point is at (0, 2) and the old (1, 1) point at (1,
            // 0), checked by reference.
            map.RevertList();
            Assert.Same(first, CamPoint(map, 0, 2));
            Assert.Same(second, CamPoint(map, 1, 0));
        }
    }
}
