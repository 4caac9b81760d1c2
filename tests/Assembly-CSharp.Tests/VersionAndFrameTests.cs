/*
 * Checks two version rules on the shared GlobeBriage instance, and that TeamAndTaskMoveData keeps
 * a UITable laid out frame by frame. Version strings are passed as arrays of their dot-separated
 * parts. The frame test builds its hierarchy inactive, then switches it on so Start runs with
 * every row in place, and advances time with Engine.Step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    public class VersionRuleTests
    {
        /// <summary>
        /// Parts stay strings, so the 9 against 10 case below only passes if they are compared as
        /// numbers, since "9" sorts after "10" as text.
        /// </summary>
        static string[] V(string v) { return v.Split('.'); }

        [Fact]
        public void CheckVerUPdate_NewerRemoteWinsPartByPartFromTheLeft()
        {
            GlobeBriage b = GlobeBriage.GetInst();
            // True only when the second array is newer; the first differing part decides, so 2.0.0
            // against 1.9.9 is false whatever follows.
            Assert.True(b.CheckVerUPdate(V("1.2.9"), V("1.2.10")));
            Assert.False(b.CheckVerUPdate(V("1.2.10"), V("1.2.9")));
            Assert.False(b.CheckVerUPdate(V("2.0.0"), V("1.9.9")));
            Assert.True(b.CheckVerUPdate(V("1.9.9"), V("2.0.0")));
            Assert.False(b.CheckVerUPdate(V("1.2.3"), V("1.2.3")));
            // Arrays of different lengths give false, even when the second is clearly newer.
            Assert.False(b.CheckVerUPdate(V("1.2"), V("1.3.0")));
            Assert.False(b.CheckVerUPdate(V("1.2.0"), V("1.3")));
        }

        [Fact]
        public void CheckClientHasUpdate_SkipsThePatchPartAndTakesShortVersionsAsUpdates()
        {
            GlobeBriage b = GlobeBriage.GetInst();
            // Here the first array is the newer side, and only the first two parts count: 1.2.5
            // over 1.2.3 is no update.
            Assert.False(b.CheckClientHasUpdate(V("1.2.5"), V("1.2.3")));
            Assert.True(b.CheckClientHasUpdate(V("1.3.0"), V("1.2.9")));
            Assert.True(b.CheckClientHasUpdate(V("2.0.0"), V("1.5.0")));
            Assert.False(b.CheckClientHasUpdate(V("1.5.0"), V("2.0.0")));
            Assert.False(b.CheckClientHasUpdate(V("1.2.0"), V("1.2.0")));
            // Fewer than three parts in either array gives true, even for equal numbers.
            Assert.True(b.CheckClientHasUpdate(V("1.2"), V("1.2.0")));
            Assert.True(b.CheckClientHasUpdate(V("1.2.0"), V("1")));
        }

        [Fact]
        public void GetClientVersion_UpdateJoinsTheFirstThreeParts()
        {
            GlobeBriage b = GlobeBriage.GetInst();
            // A fourth part is left out of the joined result.
            b.clientVersion_update = V("3.4.5.6");
            Assert.Equal("3.4.5", b.GetClientVersion_Update());
        }
    }

    public class FrameLoopTests : WorldTest
    {
        [Fact]
        public void TeamAndTaskMoveData_RepositionsItsTableEachFrameOnlyWhileUpdatingAndActive()
        {
            GameObject go = new GameObject("Team");
            go.SetActive(false);
            UITable table = go.AddComponent<UITable>();
            table.columns = 1;
            TeamAndTaskMoveData mover = go.AddComponent<TeamAndTaskMoveData>();
            List<Transform> rows = new List<Transform>();
            // Rows are added as b then a, so a coming first below shows the table sorts by name.
            foreach (string name in new[] { "b", "a" })
            {
                GameObject row = new GameObject(name);
                row.transform.parent = go.transform;
                UISprite s = row.AddComponent<UISprite>();
                s.height = 40;
                rows.Add(row.transform);
            }
            int repositions = 0;
            table.onReposition += () => repositions++;
            go.SetActive(true);

            Engine.Step(0.1f);            // Start of both: the table lays out once
            Assert.Equal(1, repositions);
            Assert.Equal(-20f, rows[1].localPosition.y, 3);   // "a" first, by name
            Assert.Equal(-60f, rows[0].localPosition.y, 3);

            // Moving b away shows whether a frame puts it back, which only a reposition does.
            rows[0].localPosition = Vector3.zero;
            Engine.Step(0.1f);
            Assert.Equal(1, repositions);                  // isUpdate is off
            mover.isUpdate = true;
            Engine.Step(0.1f);
            Engine.Step(0.1f);
            Assert.Equal(3, repositions);
            Assert.Equal(-60f, rows[0].localPosition.y, 3);
            go.SetActive(false);
            Engine.Step(0.1f);
            Assert.Equal(3, repositions);
        }
    }
}
