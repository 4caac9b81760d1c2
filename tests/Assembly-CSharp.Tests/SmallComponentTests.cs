/*
 * Checks small UI and data components one scenario at a time in the shared world that WorldTest
 * resets around each test. Many of the components reach the GlobeBriage singleton, so the tests
 * replace its delegate fields with recording lambdas. The constructor keeps a shallow copy of it,
 * and Dispose writes the listed fields back so the hooks set here do not carry into the next test.
 * Errors and exceptions logged through Application.logMessageReceived collect in a list that
 * several tests assert empty or single. Time moves only through Engine.Step, so each test steps
 * the world before checking anything that depends on a frame or on deferred destruction.
 */
using System.Collections.Generic;
using System.Reflection;
using MelroLix.ARpg.Engine;
using UnityEngine;
using Xunit;
using Trigger = UIWindowPlaySound.Trigger;

namespace AssemblyCSharp.Tests
{
    /// <summary>
    /// xunit builds a new instance for each test, so every field below starts fresh each time.
    /// </summary>
    public class SmallComponentTests : WorldTest
    {
        /// <summary>
        /// Tests set their hooks on this instance, and Dispose restores the listed fields on it.
        /// </summary>
        readonly GlobeBriage gb = GlobeBriage.GetInst();
        /// <summary>
        /// MemberwiseClone is protected on object, so it is invoked through reflection. In C#,
        /// field initialisers run before the base constructor, so this shallow copy is taken before
        /// WorldTest resets the world. Its delegate and LoginIsA values are what Dispose copies
        /// back.
        /// </summary>
        readonly GlobeBriage saved = (GlobeBriage)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GlobeBriage.GetInst(), null);
        /// <summary>
        /// Texts of messages logged as Error or Exception during one test; warnings and plain logs
        /// are not kept.
        /// </summary>
        readonly List<string> errors = new List<string>();
        /// <summary>
        /// One clip is shared by the load hook and OnLoadOverInfo, so tests can assert that this
        /// exact instance arrives where expected.
        /// </summary>
        readonly AudioClip clip = new AudioClip();

        /// <summary>
        /// The handler is attached per instance and detached in Dispose; without the removal,
        /// handlers of finished tests would keep filling their own lists.
        /// </summary>
        public SmallComponentTests() { Application.logMessageReceived += OnLog; }
        void OnLog(string text, string stack, LogType type) { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); }

        public override void Dispose()
        {
            base.Dispose();
            Application.logMessageReceived -= OnLog;
            // Each name must be a public field of GlobeBriage, because GetField without flags
            // finds only public members and would return null here. Every hook a test assigns
            // appears in this list.
            foreach (string f in new[] { "GetSoundInfoName", "SetWindowManager_musicEffect", "LoadAsset", "UnLoadAsset", "GetCachAudioListen", "SetIcon", "OnTouch", "OnScrollWhell", "LoginIsA" })
                SetField(gb, f, typeof(GlobeBriage).GetField(f).GetValue(saved));
            // The select-sound test switches this static scheme to Controller, so it is put back
            // to Mouse for later tests.
            UICamera.currentScheme = UICamera.ControlScheme.Mouse;
        }

        /// <summary>
        /// Writes a field by name, public or not, on the runtime type of o; the tests use it for
        /// fields such as target, inverse and the close flags.
        /// </summary>
        static void SetField(object o, string f, object v) { o.GetType().GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, v); }

        /// <summary>
        /// Unlike Make, this object gets its parent and active state before any component is added,
        /// so components added afterwards start on an object that is already live, or already
        /// inactive. A null parent leaves it at the root.
        /// </summary>
        static GameObject Child(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            go.SetActive(active);
            return go;
        }

        [Fact]
        public void ToggledObjectsAndComponents_FollowTheToggle()
        {
            // On starts inactive and Off active, the opposite of what value true should give, so
            // the first assertion proves the toggle switched both.
            GameObject on = Child("On", null, false), off = Child("Off");
            UILabel lit = Make<UILabel>("Lit"), dim = Make<UILabel>("Dim");
            // Both lists are filled inside the setup callback while the object is still inactive,
            // the way a scene would hold them before activation.
            UIToggle toggle = Make<UIToggle>("Tab", null, t =>
            {
                UIToggledObjects objs = t.gameObject.AddComponent<UIToggledObjects>();
                (objs.activate, objs.deactivate) = (new List<GameObject> { on }, new List<GameObject> { off });
                UIToggledComponents comps = t.gameObject.AddComponent<UIToggledComponents>();
                (comps.activate, comps.deactivate) = (new List<MonoBehaviour> { lit }, new List<MonoBehaviour> { dim });
            });
            toggle.value = true;
            // Both arrays are ordered on, off, lit, dim.
            Assert.Equal(new[] { true, false, true, false }, new[] { on.activeSelf, off.activeSelf, lit.enabled, dim.enabled });
            toggle.value = false;
            Assert.Equal(new[] { false, true, false, true }, new[] { on.activeSelf, off.activeSelf, lit.enabled, dim.enabled });
        }

        [Fact]
        public void Toggled_LegacyTargetMovesOnlyIntoEmptyLists_AndADisabledScriptLeavesAll()
        {
            // All three start inactive, so any true in the assertion shows that a component turned
            // that object on.
            GameObject legacy = Child("Legacy", null, false), dropped = Child("Dropped", null, false), listed = Child("Listed", null, false);
            UILabel inverseTarget = Make<UILabel>("Inv");
            UIToggledObjects dropper = null;
            UIToggle toggle = Make<UIToggle>("Tab", null, t =>
            {
                UIToggledObjects a = t.gameObject.AddComponent<UIToggledObjects>();
                (a.activate, a.deactivate) = (new List<GameObject>(), new List<GameObject>());
                // A single legacy target with both lists empty; the test expects it to move into
                // activate and follow the toggle.
                SetField(a, "target", legacy);
                dropper = t.gameObject.AddComponent<UIToggledObjects>();
                (dropper.activate, dropper.deactivate) = (new List<GameObject> { null, listed }, new List<GameObject>());
                SetField(dropper, "target", dropped);
                UIToggledComponents c = t.gameObject.AddComponent<UIToggledComponents>();
                (c.activate, c.deactivate) = (new List<MonoBehaviour>(), new List<MonoBehaviour>());
                SetField(c, "target", inverseTarget);
                // With inverse set, this target is expected to land in deactivate, so value true
                // disables the label.
                SetField(c, "inverse", true);
            });
            toggle.value = true;
            // migrated into activate; null entry skipped; target dropped beside a list; inverse: into deactivate
            Assert.Equal(new[] { true, true, false, false }, new[] { legacy.activeSelf, listed.activeSelf, dropped.activeSelf, inverseTarget.enabled });
            // With the dropper disabled, toggling off leaves listed as it was. Legacy is handled
            // by the other, still-enabled component, so it still switches off.
            dropper.enabled = false;
            toggle.value = false;
            Assert.False(legacy.activeSelf);
            Assert.True(listed.activeSelf);          // disabled script: left as it was
        }

        (UISlider, List<UIToggle>) MakeDivision(float first, float end)
        {
            // Builds a slider and a division component with five toggle children and wires them
            // both ways. The slider's onChange drives ChangeToggleValue, and each toggle's
            // onChange drives ChangeSliderValue.
            UISlider s = Make<UISlider>("Slider");
            List<UIToggle> list = new List<UIToggle>();
            UIDivisionSlider div = Make<UIDivisionSlider>("Division", null, d =>
            {
                (d.slider, d.firstValue, d.endValue) = (s, first, end);
                for (int i = 0; i < 5; i++) list.Add(Child("Step" + i, d.transform).AddComponent<UIToggle>());
                d.list = list;
            });
            EventDelegate.Add(s.onChange, div.ChangeToggleValue);
            foreach (UIToggle t in list) EventDelegate.Add(t.onChange, div.ChangeSliderValue);
            // One step of 0.1 s runs a frame before the test starts changing values.
            Engine.Step(0.1f);
            return (s, list);
        }

        [Fact]
        public void DivisionSlider_TogglePicksTheStepAndSliderPicksTheNearestToggle()
        {
            (UISlider slider, List<UIToggle> toggles) = MakeDivision(0f, 1f);
            // Five steps spread over 0..1 are 0.25 apart, so toggle index 2 maps to 0 + 2 × 0.25 =
            // 0.5.
            toggles[2].value = true;
            Assert.Equal(0.5f, slider.value, 4);
            toggles[2].value = false;                // what the radio group does
            // The boundary between step 1 (0.25) and step 2 (0.5) lies halfway, at 0.375. Because
            // 0.3 is below it, toggle 1 switches on and the slider snaps to 0.25.
            slider.value = 0.3f;                     // below 3/8: the second toggle
            Assert.True(toggles[1].value);
            Assert.Equal(0.25f, slider.value, 4);
        }

        [Fact]
        public void DivisionSlider_EndsGoToFirstAndEndValueWithoutRepicking()
        {
            (UISlider slider, List<UIToggle> toggles) = MakeDivision(0.2f, 0.9f);
            // Index 0 is expected to put the slider exactly on firstValue, 0.2, rather than on a
            // computed step.
            toggles[0].value = true;
            Assert.Equal(0.2f, slider.value, 4);
            Assert.False(toggles[1].value);          // 0.2 is nearer the second step, but is forced
            toggles[0].value = false;
            // 0.97 is past endValue 0.9; the test expects the slider clamped to 0.9 and only the
            // last toggle on.
            slider.value = 0.97f;
            Assert.Equal(0.9f, slider.value, 4);
            Assert.Equal(new[] { false, false, false, false, true }, toggles.ConvertAll(t => t.value));
        }

        [Fact]
        public void TablePosChangeOffset_ShiftsTheTableByTheTargetsMoveWhileTheTweenRuns()
        {
            // The tween lasts 1 s, so the later one-second step is what lets it finish.
            UITweener tween = Make<UITweener>("Header", null, t => t.duration = 1f);
            UITable table = Make<UITable>("Table");
            // With no target, this offset follows its own transform, which never moves, so it adds
            // no shift; the final empty-error check covers it.
            Make<TablePosChangeOffset>("Self", null, o => (o.table, o.tween) = (table, tween));   // no target: itself
            TablePosChangeOffset offset = Make<TablePosChangeOffset>("Offset", null, o => (o.table, o.target) = (table, tween.transform));
            Engine.Step(0.1f);
            // Moving the target up 40 before the next reposition is expected to move the table
            // down by the same 40, from 0 to -40.
            tween.transform.position = new Vector3(0f, 40f, 0f);
            table.repositionNow = true;
            Engine.Step(0.1f);
            table.Reposition();                       // not asked for: no shift
            Assert.Equal(-40f, table.transform.position.y, 3);
            tween.enabled = false;                    // restarted: still one shift per move
            tween.enabled = true;
            Engine.Step(1f);                          // the tween ends
            tween.transform.position = new Vector3(0f, 60f, 0f);
            table.repositionNow = true;
            Engine.Step(0.1f);                        // the last shift, by the move since the last one, then it stops listening
            // The shift uses only the move since the last shift, 60 − 40 = 20, so the table goes
            // from -40 to -60.
            Assert.Equal(-60f, table.transform.position.y, 3);
            table.repositionNow = true;
            Engine.Step(0.1f);
            // Once the tween has ended and the offset no longer listens, another reposition leaves
            // the table at -60.
            Assert.Equal(-60f, table.transform.position.y, 3);
            tween.enabled = true;                     // listens again
            tween.transform.position = new Vector3(0f, 70f, 0f);
            table.repositionNow = true;
            Engine.Step(0.1f);
            // Re-enabling the tween makes the offset listen again, and the move from 60 to 70
            // shifts the table by 10 to -70.
            Assert.Equal(-70f, table.transform.position.y, 3);
            tween.enabled = true;
            Object.Destroy(offset);                   // gone: no more shifts
            // This step lets the deferred Destroy complete before the next move.
            Engine.Step(0.1f);
            tween.enabled = true;
            tween.transform.position = new Vector3(0f, 90f, 0f);
            table.repositionNow = true;
            Engine.Step(0.1f);
            // The move to 90 happens after the offset is gone, so the table stays at -70.
            Assert.Equal(-70f, table.transform.position.y, 3);
            Assert.Empty(errors);
        }

        [Fact]
        public void BuffInfoData_CountsDownThenDestroysOrHidesTheRowAndReports()
        {
            GameObject grid = Child("Grid");
            List<string> reports = new List<string>();
            // Each row is a child of grid, so the grid's child count at report time shows whether
            // a row was detached first. The destroying row has 60 s total with 30 s left; the kept
            // row has 7200 s with 3735 s left.
            System.Func<string, bool, BuffInfoData> row = (name, destroy) => Make<BuffInfoData>(name, grid.transform, b =>
            {
                b.cdSpt = Child("Cd", b.transform, false).AddComponent<UISprite>();
                b.buffDTimeLbl = Child("Time", b.transform).AddComponent<UILabel>();
                (b.cachedTotalTime, b.cachedRemainTime, b.isCanDestroy) = destroy ? (60, 30, true) : (7200, 3735, false);
                // Each report records the row name followed by the grid's child count at that
                // moment.
                b.UpdateBuffUIEvent = () => reports.Add(name + grid.transform.childCount);
            });
            BuffInfoData gone = row("Gone", true), kept = row("Kept", false);
            gone.StartCD();
            kept.StartCD();
            // After 10 s, gone has 20 s left, shown as 00:00:20. Kept has 3725 s left, which is 1
            // h 2 min 5 s, shown as 01:02:05.
            Engine.Step(10f);
            Assert.Equal((true, 0.667, "[b0f5ff][00:00:20]"), (gone.cdSpt.gameObject.activeSelf, System.Math.Round(gone.cdSpt.fillAmount, 3), gone.buffDTimeLbl.text));
            Assert.Equal("[b0f5ff][01:02:05]", kept.buffDTimeLbl.text);
            Engine.Step(25f);                         // detached before the report, then destroyed
            // Unity's overloaded == makes a destroyed component compare equal to null.
            Assert.True(gone == null);
            // Elapsed time is now 10 + 25 + 3730 = 3765 s, past kept's 3735 s. The test therefore
            // expects a full fill amount and a row that is hidden but not destroyed.
            Engine.Step(3730f);
            Assert.Equal((1f, true, false), (kept.cdSpt.fillAmount, kept != null, kept.gameObject.activeSelf));
            // Gone reports 1 because it detaches before reporting, which leaves only Kept under
            // the grid. Kept also reports 1, because Gone has been destroyed by then.
            Assert.Equal(new[] { "Gone1", "Kept1" }, reports);
        }

        [Fact]
        public void PlayerAttackRanking_ShowsBadgeOrNumberAndColours()
        {
            PlayerAttackRankingData row = Make<PlayerAttackRankingData>("Row", null, r =>
            {
                (r.firstSign, r.secondSign, r.thirdSign) = (Child("First", r.transform), Child("Second", r.transform), Child("Third", r.transform));
                r.rankingLabel = Child("Rank", r.transform).AddComponent<UILabel>();
                r.playerNameLabel = Child("Name", r.transform).AddComponent<UILabel>();
                r.totalAttackResultLabel = Child("Total", r.transform).AddComponent<UILabel>();
            });
            // The order is first, second and third badge, then the number label.
            System.Func<bool[]> shown = () => new[] { row.firstSign.activeSelf, row.secondSign.activeSelf, row.thirdSign.activeSelf, row.rankingLabel.gameObject.activeSelf };
            // Rank 2 is expected to show the second badge and hide the number label.
            row.SetData(2, "Li", "999");
            Assert.Equal(new[] { false, true, false, false }, shown());
            Assert.Equal(("[3cadd2]Li", "[3cadd2]999"), (row.playerNameLabel.text, row.totalAttackResultLabel.text));
            // Rank 7 has no badge, so the number label shows 7. The fourth argument marks the row
            // as the player's own, and its name gets a different colour tag from the row above.
            row.SetData(7, "Me", "5", true);
            Assert.Equal(new[] { false, false, false, true }, shown());
            Assert.Equal(("7", "[b0f5ff]Me"), (row.rankingLabel.text, row.playerNameLabel.text));
            row.SetData(1, "Me", "1", true);         // first place's colour beats the own one
            Assert.Equal(new[] { true, false, false, false }, shown());
            Assert.Equal("[ffdc73]Me", row.playerNameLabel.text);
            // Rank 0 hides every badge and the label. The single error asserted below is the only
            // one expected across these four calls.
            row.SetData(0, "X", "0");
            Assert.Equal(new[] { false, false, false, false }, shown());
            Assert.Single(errors);
        }

        static MonoBehaviour MakeOpenClose<T>(string name) where T : MonoBehaviour
        {
            return Make<T>(name, null, t =>
            {
                // The starting alpha of 0.5 is neither the shown value of 1 nor the hidden value
                // of 0, so Shown's check proves the component changed it.
                t.gameObject.AddComponent<UISprite>().alpha = 0.5f;
                t.gameObject.AddComponent<BoxCollider>();
                Child("Icon", t.transform).AddComponent<BoxCollider>();
                // Sets the three flags by name; Shown then expects the sprite, both colliders and
                // the icon child to agree.
                foreach (string f in new[] { "closeSprite", "closeEvent", "closeAllChild" }) SetField(t, f, true);
            });
        }

        static bool Shown(MonoBehaviour t)
        {
            // The icon is the only child MakeOpenClose adds, so index 0 finds it.
            Transform icon = t.transform.GetChild(0);
            bool[] parts = { t.GetComponent<UISprite>().alpha == 1f, t.GetComponent<BoxCollider>().enabled, t.gameObject.activeSelf,
                icon.gameObject.activeSelf, icon.GetComponent<BoxCollider>().enabled };
            // All five parts must agree, and in the hidden state the alpha must be exactly 0
            // rather than the 0.5 from setup. The return value tells shown from hidden.
            Assert.True(System.Array.TrueForAll(parts, p => p == parts[0]) && (parts[0] || t.GetComponent<UISprite>().alpha == 0f));
            return parts[0];
        }

        [Fact]
        public void OpenCloseEventTools_HideOrShowByLoginIsA_IconLoaderAsksSetIcon()
        {
            List<object> asked = new List<object>();
            gb.SetIcon = (icon, id) => { asked.Add(icon); asked.Add(id); };
            foreach (byte login in new byte[] { 1, 0 })
            {
                // Resetting inside the loop clears the previous pass's objects and time, so each
                // pass builds fresh ones.
                Engine.Reset();
                // LoginIsA 1 is expected to hide OpenCloseEventTools and show
                // OpenCloseEventTools1; 0 reverses both.
                gb.LoginIsA = login;
                MonoBehaviour tools = MakeOpenClose<OpenCloseEventTools>("A"), tools1 = MakeOpenClose<OpenCloseEventTools1>("B");
                Engine.Step(0.1f);
                Assert.Equal(login != 1, Shown(tools));
                Assert.Equal(login == 1, Shown(tools1));
            }
            TextureIconLoader loader = Make<TextureIconLoader>("Icon", null, l => { l.gameObject.AddComponent<UITexture>(); l.iconId = 42; });
            Engine.Step(0.1f);
            // The loader is expected to call SetIcon once with its own texture and its iconId.
            Assert.Equal(new object[] { loader.GetComponent<UITexture>(), 42 }, asked);
            Assert.Empty(errors);
        }

        /// <summary>
        /// Paths passed to the load and unload hooks, in call order.
        /// </summary>
        readonly List<string> loads = new List<string>(), unloads = new List<string>();
        /// <summary>
        /// The music-effect hook reads this at each play, so flipping it mid-test silences later
        /// plays.
        /// </summary>
        bool musicOff;

        AudioListener SetSoundHooks()
        {
            AudioListener listener = Make<AudioListener>("Camera");
            // Id 9 gets no name, so its sound has nothing to load.
            gb.GetSoundInfoName = id => id == 9 ? null : "Sound/" + id;
            gb.SetWindowManager_musicEffect = () => musicOff;
            // The handler is called at once with the shared clip, so each load completes within
            // the call that triggered it.
            gb.LoadAsset = (path, handler) => { loads.Add(path); handler(path, clip, null, false); };
            gb.UnLoadAsset = (path, handler) => unloads.Add(path);
            // Sounds are expected to play on an AudioSource on this listener's object, not on the
            // sound's own object.
            gb.GetCachAudioListen = () => listener.transform;
            return listener;
        }

        static GameObject Sound(int id, Trigger trigger)
        {
            // Id and trigger are set while the object is inactive, before an OnStart trigger could
            // fire.
            return Make<UIWindowPlaySound>("Sound" + id, null, s => (s.id, s.trigger) = (id, trigger)).gameObject;
        }

        [Fact]
        public void WindowPlaySound_ClickPlaysOnTheListener_DestroyUnloadsEachLoad()
        {
            AudioListener listener = SetSoundHooks();
            UIWindowPlaySound button = Make<UIWindowPlaySound>("Button", null, s => (s.id, s.volume, s.pitch, s.loop) = (7, 0.5f, 1.5f, true));
            // Two clicks load twice, and each load is expected to get its own unload.
            button.gameObject.SendMessage("OnClick");
            button.gameObject.SendMessage("OnClick");
            GameObject unnamed = Sound(9, Trigger.OnClick);
            unnamed.SendMessage("OnClick");           // no name: nothing to load, nor to unload
            AudioSource source = listener.GetComponent<AudioSource>();
            // The button's volume, pitch and loop are expected on the listener's source.
            Assert.Equal((true, clip, 0.5f, 1.5f, true), (source.isPlaying, source.clip, source.volume, source.pitch, source.loop));
            Assert.Null(button.GetComponent<AudioSource>());
            Assert.Equal(new[] { "Sound/7", "Sound/7" }, loads);
            Object.Destroy(button.gameObject);
            Object.Destroy(unnamed);
            // One step lets both destructions run, after which each of the two Sound/7 loads has
            // been unloaded once.
            Engine.Step(0.1f);
            Assert.Equal(new[] { "Sound/7", "Sound/7" }, unloads);
            Assert.Empty(errors);
        }

        [Fact]
        public void WindowPlaySound_EachTriggerOnItsOwnEvent_SilentWhenOffNegativeOrDisabled()
        {
            SetSoundHooks();
            GameObject over = Sound(1, Trigger.OnMouseOver), outSound = Sound(2, Trigger.OnMouseOut);
            GameObject press = Sound(3, Trigger.OnPress), release = Sound(4, Trigger.OnRelease);
            // This sound plays on start, so the step below produces the first load, Sound/5.
            Sound(5, Trigger.OnStart);
            GameObject custom = Sound(6, Trigger.Custom), select = Sound(8, Trigger.OnMouseOver);
            Engine.Step(0.1f);
            // None of these triggers is OnClick, so the clicks load nothing.
            foreach (GameObject go in new[] { over, outSound, press, release, select, custom }) go.SendMessage("OnClick");
            // Trace of the four states: the first true plays 1 (over) and 3 (press). The second
            // true repeats the state and plays nothing. False plays 2 (out) and 4 (release), and
            // the last true plays 1 and 3 again.
            foreach (bool state in new[] { true, true, false, true })
            {
                over.SendMessage("OnHover", state);
                outSound.SendMessage("OnHover", state);
                press.SendMessage("OnPress", state);
                release.SendMessage("OnPress", state);
            }
            // Losing selection counts for the mouse-out sound and loads Sound/2.
            outSound.SendMessage("OnSelect", false);
            custom.GetComponent<UIWindowPlaySound>().Play();
            // Under the mouse scheme, selecting plays nothing; selecting loads Sound/8 only after
            // the scheme switches to Controller.
            select.SendMessage("OnSelect", true);
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            select.SendMessage("OnSelect", true);
            // A negative id, a disabled component and music turned off each load nothing, so
            // Sound/8 stays the last entry.
            Sound(-1, Trigger.OnClick).SendMessage("OnClick");
            over.GetComponent<UIWindowPlaySound>().enabled = false;
            over.SendMessage("OnHover", false);
            over.SendMessage("OnHover", true);
            musicOff = true;
            custom.GetComponent<UIWindowPlaySound>().Play();
            Assert.Equal(new[] { "Sound/5", "Sound/1", "Sound/3", "Sound/2", "Sound/4", "Sound/1", "Sound/3", "Sound/2", "Sound/6", "Sound/8" }, loads);
        }

        [Fact]
        public void UIObject_RecordsAComponentAndWritesItIntoAnotherThenGoes()
        {
            GameObject a = Child("A"), b = Child("B"), c = Child("C");
            RealmNodeObj source = Make<RealmNodeObj>("Source", null, r =>
            {
                // Nodes 3 and 4 go in one list and 5 and 6 in the complete list, with node 6's
                // nodeObj left null.
                r.realmNodeList.Add(new RealmNodeObj.RealmNode { realmIndex = 3, realmObj = a, nodeObj = new[] { b, c } });
                r.realmNodeList.Add(new RealmNodeObj.RealmNode { realmIndex = 4, realmObj = b, nodeObj = new GameObject[0] });
                r.completeRealmNodeList.Add(new RealmNodeObj.RealmNode { realmIndex = 5, realmObj = c, nodeObj = new[] { a } });
                r.completeRealmNodeList.Add(new RealmNodeObj.RealmNode { realmIndex = 6 });   // a null array
            });
            UIObject uio = Make<UIObject>("Record");
            uio.ParseConection(source);
            // The copy starts with a null realmNodeList, so the two asserted entries can come only
            // from the record.
            RealmNodeObj copy = Make<RealmNodeObj>("Copy", null, r => r.realmNodeList = null);
            uio.CreateConnection(copy);
            List<RealmNodeObj.RealmNode> list = copy.realmNodeList;
            Assert.Equal(2, list.Count);
            // The copied nodes are new objects, not shared references; only their contents match.
            Assert.NotSame(source.realmNodeList[0], list[0]);
            Assert.Equal((3, a, 4, b, 5, c), (list[0].realmIndex, list[0].realmObj, list[1].realmIndex, list[1].realmObj,
                copy.completeRealmNodeList[0].realmIndex, copy.completeRealmNodeList[0].realmObj));
            Assert.Equal(new[] { b, c }, list[0].nodeObj);
            Assert.Equal(new[] { a }, copy.completeRealmNodeList[0].nodeObj);
            Assert.Equal((6, null), (copy.completeRealmNodeList[1].realmIndex, copy.completeRealmNodeList[1].nodeObj));
            // The source never filled currentRealmNodeList, so the copy's list is expected to be
            // empty.
            Assert.Empty(copy.currentRealmNodeList);
            Engine.Step(0.1f);
            // After one step the recording component is gone, and the destroyed object compares
            // equal to null.
            Assert.True(uio == null);
        }

        [Fact]
        public void UIObject_AddAndCreateConnection_AddsOrReusesTheComponent()
        {
            UISlider slider = Make<UISlider>("Slider");
            UIToggle t1 = Make<UIToggle>("T1"), t2 = Make<UIToggle>("T2");
            UIDivisionSlider source = Make<UIDivisionSlider>("Source", null, d => (d.slider, d.list, d.firstValue, d.endValue) = (slider, new List<UIToggle> { t1, t2 }, 0.25f, 0.75f));
            Vector3[] centers = { new Vector3(1f, 2f, 3f), new Vector3(-1f, 0f, 0.25f) };
            PISObject pis = Make<PISObject>("Pis", null, p => (p.lightmapoffset, p.childBoundsCenter) = (new Vector4(1f, 2f, 3f, 4f), centers));
            GameObject target = Child("Target");
            // The target's own UIObject holds the record, so the one-argument overload can find it
            // there.
            target.AddComponent<UIObject>().ParseConection(source);
            // Target has no UIDivisionSlider yet, so one is added and filled from the record.
            UIDivisionSlider made = UIObject.AddAndCreateConnection<UIDivisionSlider>(target);
            Assert.Same(made, target.GetComponent<UIDivisionSlider>());
            Assert.Equal((slider, 0.25f, 0.75f), (made.slider, made.firstValue, made.endValue));
            Assert.Equal(new[] { t1, t2 }, made.list);
            UIObject pisRecord = Child("Holder").AddComponent<UIObject>();
            pisRecord.ParseConection(pis);
            PISObject existing = target.AddComponent<PISObject>();
            // When the component already exists, it is returned and filled from the explicit
            // record instead of a second one being added.
            Assert.Same(existing, UIObject.AddAndCreateConnection<PISObject>(target, pisRecord));
            Assert.Equal(new Vector4(1f, 2f, 3f, 4f), existing.lightmapoffset);
            Assert.Equal(centers, existing.childBoundsCenter);
            // A null object yields null, while an object with no record still gets the component
            // added.
            Assert.Null(UIObject.AddAndCreateConnection<UISprite>(null));
            Assert.NotNull(UIObject.AddAndCreateConnection<UISprite>(Child("Bare")));
            UIObject wrapRecord = Child("WrapRecord").AddComponent<UIObject>();
            wrapRecord.ParseConection(Make<UIWrap>("Wrap", null, w => (w.style, w.offSet) = (UIWrap.Style.Vertical, new Vector2(0.25f, -1.125f))));
            UIWrap wrap = UIObject.AddAndCreateConnection<UIWrap>(Child("Wrapped"), wrapRecord);
            // Both the style and the two offset components carry over.
            Assert.Equal((UIWrap.Style.Vertical, 0.25f, -1.125f), (wrap.style, wrap.offSet.x, wrap.offSet.y));
        }

        [Fact]
        public void BMGlyph_KerningByPreviousCharacterAndTrim()
        {
            BMGlyph g = new BMGlyph { x = 2, y = 1, width = 10, height = 8, offsetX = 1, offsetY = 1 };
            // No pair exists for 65 yet, so the result is 0.
            Assert.Equal(0, g.GetKerning(65));
            g.SetKerning(65, -2);
            g.SetKerning(86, -3);
            g.SetKerning(65, -1);
            // Kerning is a flat list of (previous character, amount) pairs. Setting 65 again
            // replaces its amount in place instead of appending a pair.
            Assert.Equal(new List<int> { 65, -1, 86, -3 }, g.kerning);
            Assert.Equal(new[] { -3, 0, 0 }, new[] { g.GetKerning(86), g.GetKerning(0), g.GetKerning(70) });
            g.Trim(4, 0, 10, 7);
            // Trim(4, 0, 10, 7) clips a glyph spanning x 2..12 and y 1..9. x rises to 4, so
            // offsetX gains 2 to become 3, and width becomes 10 − 4 = 6. yMin 0 is below y 1, so y
            // and offsetY stay, and height becomes 7 − 1 = 6.
            Assert.Equal(new[] { 4, 3, 6, 1, 1, 6 }, new[] { g.x, g.offsetX, g.width, g.y, g.offsetY, g.height });
        }

        [Fact]
        public void AssetAndTableNodes_HandTheirResultToTheirCallbackOnce()
        {
            List<object> got = new List<object>();
            OnLoadOverInfo info = new OnLoadOverInfo("p", clip, "arg", true, (path, obj, parameter, pool) => got.AddRange(new object[] { path, obj, parameter, pool }));
            // The second call adds nothing: the callback runs once, and obj is null afterwards.
            info.OnLoadOver();
            info.OnLoadOver();
            Assert.Equal(new object[] { "p", clip, "arg", true, null }, new List<object>(got) { info.obj });
            got.Clear();
            TableNode node = new TableNode("t/a.txt", (text, obj) => { got.Add(text); got.Add(obj); }, 5);
            node.OnTableLoadOver("x");
            // SetInfo swaps in a new callback, which ignores the stored parameter.
            node.SetInfo((text, obj) => got.Add("new:" + text));
            node.OnTableLoadOver("y");
            // With a null callback, the "z" load reaches no one.
            node.SetInfo(null);
            node.OnTableLoadOver("z");
            Assert.Equal(new object[] { "x", 5, "new:y" }, got);
            Assert.Equal("t/a.txt", node.Path);
        }

        [Fact]
        public void TInputDragDropRootAndForwarders()
        {
            // A single touch is placed in Input.touches. TInput.touches is expected to copy each
            // field into a TSTouch, with bUseInUI starting false.
            Input.touches = new[] { new Touch { fingerId = 3, position = new Vector2(10f, 20f), deltaPosition = new Vector2(1f, 2f), phase = TouchPhase.Moved, deltaTime = 0.5f, tapCount = 2 } };
            TSTouch t = Assert.Single(TInput.touches);
            Assert.Equal((3, new Vector2(10f, 20f), new Vector2(1f, 2f), TouchPhase.Moved, 0.5f, 2, false), (t.fingerId, t.position, t.deltaPosition, t.phase, t.deltaTime, t.tapCount, t.bUseInUI));
            Assert.Equal(1, TInput.touchCount);
            PropertyInfo instance = typeof(TInput).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static);
            // The non-public static Instance is read through reflection; reading it twice gives
            // the same object, named TSInput.
            TInput first = (TInput)instance.GetValue(null);
            Assert.Equal(("TSInput", first), (first.name, instance.GetValue(null)));
            UIDragDropRoot a = Make<UIDragDropRoot>("RootA"), b = Make<UIDragDropRoot>("RootB");
            a.enabled = false;                        // an older root leaves the newer one set
            Assert.Same(b.transform, UIDragDropRoot.root);
            b.gameObject.SetActive(false);
            // Deactivating the current root clears the static root rather than falling back to the
            // disabled older one.
            Assert.Null(UIDragDropRoot.root);
            (gb.OnTouch, gb.OnScrollWhell) = (null, null);
            List<TSTouch> touches = new List<TSTouch>(TInput.touches);
            // With both hooks null, these forwarders are expected to do nothing and not throw.
            gb.OnTouch_Func(touches);
            gb.OnScrollWhell_Func(Vector2.one);
            List<object> got = new List<object>();
            (gb.OnTouch, gb.OnScrollWhell) = (list => got.Add(list), delta => got.Add(delta));
            gb.OnTouch_Func(touches);
            gb.OnScrollWhell_Func(new Vector2(0f, -1f));
            // The hooks receive the same list instance and the delta exactly as passed.
            Assert.Equal(new object[] { touches, new Vector2(0f, -1f) }, got);
        }
    }
}
