/*
 * Plays activities A03_01 to A03_04 through a Host by sending it text commands such as "wait",
 * "tap" and "drag", and reads the shown scene tree back as text. Show and WaitFor let a test poll
 * for parts of a scene that appear later, At turns a shown "name @(x,y)" line into a point, and
 * Sort uses At to drop one unsorted object onto a column. Each test first makes one wrong move and
 * checks the feedback, then makes the right moves. It checks that slot 1 is still off right after
 * the last move and on only after a further wait.
 */
using System;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Activities A03_01 to A03_04, each played from the ActivityPlay scene.</summary>
    public class A03Tests
    {
        /// <summary>
        /// Checks done after each 0.1 second step, for at most 200 steps, which is about 20 seconds
        /// of game time. The final Assert checks once more, so a condition met on the last step
        /// still passes, and one never met fails the test.
        /// </summary>
        static void WaitFor(Host host, Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) host.Run("wait 0.1");
            Assert.True(done());
        }

        /// <summary>What shows under path, or nothing while it is not shown.</summary>
        static string Show(Host host, string path)
        {
            // Any exception from host.Show becomes an empty string, so a condition can read a path
            // that is not in the scene yet.
            try { return host.Show(path); }
            catch (Exception) { return ""; }
        }

        /// <summary>
        /// True only when the Toggle (1) line has one non-space token and then [on]. For example,
        /// "Toggle (1) @(55,685) [on]" matches.
        /// </summary>
        static bool Marked(Host host) => Regex.IsMatch(host.Show("CorrectQuizGroup"), @"Toggle \(1\) \S+ \[on\]");

        /// <summary>
        /// name is a regex, and the first "name @(x,y)" with whole, possibly negative numbers gives
        /// the point. With no match both groups are empty, float.Parse throws and the test fails.
        /// </summary>
        static Vector2 At(string shown, string name)
        {
            Match m = Regex.Match(shown, name + @" @\((-?\d+),(-?\d+)\)");
            return new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
        }

        /// <summary>Drags the first unsorted object_N under parent (its child line matches unsorted) into Drop/col_N, or col_(N+shift).</summary>
        static void Sort(Host host, string parent, string unsorted, int shift = 0, int columns = 3)
        {
            // Matches an object_N line whose next, indented line matches unsorted, so only objects
            // still showing that child are picked. Group 2 is the single digit N.
            Match m = Regex.Match(host.Show(parent), $@"(object_(\d) @\S+)\n\s+{unsorted}");
            // The target column is (N + shift) % columns. For object_2 with shift 1 and three
            // columns it is col_0, and with shift 0 it is col_2. The drag runs from the object's
            // shown point to the column's shown point under Drop.
            host.Drag(At(m.Value, @"object_\d"), At(host.Show("Drop"), "col_" + (int.Parse(m.Groups[2].Value) + shift) % columns));
            // Gives the dropped piece time to settle or go back before the next Sort reads
            // positions again.
            host.Run("wait 0.6");
        }

        [Fact]
        public void A03_01_TappingTheLaneOfTheAskedShapeSevenTimesThenSortingByColourMarksSlot1()
        {
            var host = Play.Start("ActivityPlay", "A03_01");
            string[] colors = { "blue", "red", "yellow" };
            int Target()
            {
                // Takes the shape from the bubble's "[shape_gray]" sprite, then the colour of the
                // Road item with that shape. The colour's index in colors is the lane number, so a
                // red item gives 1 and yellow gives 2.
                string shape = Regex.Match(host.Show("TalkBubble"), @"\[(\w+)_gray\]").Groups[1].Value;
                return Array.IndexOf(colors, Regex.Match(host.Show("Road"), $@"Item \S+ \[{shape}_(\w+)\]").Groups[1].Value);
            }
            // Asking holds only while lane outlines are shown and the bubble shows a gray sprite.
            bool Asking() => Show(host, "RoadOutLine").Contains("Road_") && Show(host, "TalkBubble").Contains("_gray]");

            WaitFor(host, Asking);
            int target = Target();
            host.Run($"tap RoadOutLine/Road_{2 - target}");
            host.Run("wait 1");
            Assert.Contains("[sound] wrong", host.log);
            Assert.Contains("<wrong_1phase>", host.Show("Phase_1/MathMon"));
            for (int i = 0; i < 7; i++)
            {
                WaitFor(host, Asking);
                host.Run($"tap RoadOutLine/Road_{Target()}");
                host.Run("wait 0.5");
            }
            // Phase 2 has begun once all seven caught objects show under Controal.
            WaitFor(host, () => Regex.Matches(Show(host, "Controal"), "object_").Count == 7);
            host.Run("wait 1");
            Assert.False(Marked(host));

            // The first sort is shifted one column to draw the wrong feedback. The object goes
            // back among the unsorted ones, so seven more plain sorts place all seven.
            Sort(host, "Controal", "OutLine", 1);
            Assert.Contains("<wrong_2phase2>", host.Show("Phase_2/MathMon"));
            for (int i = 0; i < 7; i++) Sort(host, "Controal", "OutLine");
            host.Run("wait 2");
            Assert.True(Marked(host));
        }

        [Fact]
        public void A03_02_TappingTheSevenShapesAmongTheFiresThenSortingThemMarksSlot1()
        {
            var host = Play.Start("ActivityPlay", "A03_02");
            // Returns the first donut, jelly or star name under the path, or "" when there is
            // none.
            string Shape(string under = "Phase_1/Control") => Regex.Match(Show(host, under), @"(donut|jelly|star) @").Groups[1].Value;

            WaitFor(host, () => Show(host, "Phase_1/Control").Contains("fire"));
            host.Run("wait 1");
            host.Run("tap Phase_1/Control/fire");
            host.Run("wait 1.1");
            Assert.Contains("[sound] miss", host.log);
            Assert.Contains("<miss>", host.Show("Phase_1/MathMon"));
            Assert.Contains("<wrong>", host.Show("Phase_1/Control/fire"));
            host.Run("wait 0.8");
            for (int i = 0; i < 7; i++)
            {
                WaitFor(host, () => Shape() != "");
                if (i == 6)
                {
                    // A shape caught into the box counts once: tapping it there does nothing.
                    host.Run("tap Phase_1/Box_fBone/Items/" + Shape("Phase_1/Box_fBone/Items"));
                    // The wait is long enough for phase 2 to have started if the tap in the box
                    // had counted as a catch.
                    host.Run("wait 8");
                    Assert.DoesNotContain("object_", Show(host, "Phase_2/Control"));
                }
                host.Run($"tap Phase_1/Control/{Shape()}");
                host.Run("wait 3.5");
            }
            WaitFor(host, () => Regex.Matches(Show(host, "Phase_2/Control"), "object_").Count == 7);
            host.Run("wait 1");
            Assert.False(Marked(host));

            Sort(host, "Phase_2/Control", "OutLine", 1);
            Assert.Contains("<miss>", host.Show("Phase_2/MathMon"));
            for (int i = 0; i < 7; i++) Sort(host, "Phase_2/Control", "OutLine");
            host.Run("wait 2");
            Assert.True(Marked(host));
        }

        [Fact]
        public void A03_03_TappingTheBirdsColumnFiveTimesThenSortingBigAndSmallMarksSlot1AndRound2Starts()
        {
            var host = Play.Start("ActivityPlay", "A03_03");
            // Matches a child line whose third token is the unsorted state, whatever its name and
            // position are.
            const string unsorted = @"\S+ \S+ <idle2_2phase_button>";
            // Finds the Btn_N whose next line is a Bird child and returns the digit N.
            string Bird() => Regex.Match(host.Show("Phase_1/Btn"), @"Btn_(\d)[^\n]*\n\s+Bird").Groups[1].Value;
            bool Asking() => Show(host, "Phase_1").Contains("Btn @(640,360)");

            WaitFor(host, Asking);
            // (N + 1) % 3 is always another of the three buttons, so 2 gives 0.
            host.Run($"tap Btn_{(int.Parse(Bird()) + 1) % 3}");
            host.Run("wait 0.5");
            Assert.Contains("[sound] wrong", host.log);
            Assert.Contains("<wrong>", host.Show("Balloon/Mathmon"));
            host.Run("wait 1");
            for (int i = 0; i < 5; i++)
            {
                WaitFor(host, Asking);
                host.Run($"tap Btn_{Bird()}");
                host.Run("wait 1.5");
            }
            WaitFor(host, () => Regex.Matches(Show(host, "Phase_2/Control"), unsorted).Count == 5);
            host.Run("wait 1.5");
            Assert.False(Marked(host));

            // With two columns a shift of 1 sends the object to the other column, which is the
            // wrong one.
            Sort(host, "Phase_2/Control", unsorted, 1, 2);
            Assert.Contains("<wrong>", host.Show("Phase_2/MathMon"));
            for (int i = 0; i < 5; i++) Sort(host, "Phase_2/Control", unsorted, 0, 2);
            host.Run("wait 2");
            Assert.True(Marked(host));

            // The second round finds each hidden bird's own SkeletonGraphic and asks again.
            WaitFor(host, Asking);
            Assert.Contains("<idle_button>", host.Show("Phase_1/Btn"));
            // The second round must raise no exception while it finds the birds again.
            Assert.DoesNotContain(host.log, l => l.StartsWith("[exception]"));
        }

        [Fact]
        public void A03_04_PullingEachLeverTowardTheNumberOfItsStarsOpensTheDoorAndMarksSlot1()
        {
            var host = Play.Start("ActivityPlay", "A03_04");
            host.Run("wait 8");
            // Reads the digit from Text_Left's quoted text.
            string left = Regex.Match(host.Show("Text_Left"), "\"(\\d)\"").Groups[1].Value;
            // A lever whose Star_N digit equals the left number is dragged 300 to the left, and
            // any other lever 300 to the right.
            int Side(int lever) => Regex.Match(host.Show($"Lever/Lever_{lever}"), @"Star_(\d)").Groups[1].Value == left ? -300 : 300;

            host.Run($"drag Lever/Lever_0 {-Side(0)} 0");
            Assert.Contains("[sound] wrong", host.log);
            host.Run("wait 1.2");
            // A wrong pull puts Lever_0 back in the middle, with its outline sprite, after 1.2
            // seconds.
            Assert.Contains("Lever_0 @(640,520) [lever_outline]", host.Show("Door"));
            for (int i = 0; i < 5; i++)
            {
                host.Run($"drag Lever/Lever_{i} {Side(i)} 0");
                host.Run("wait 0.3");
            }
            // All five levers must rest at one of the two side positions with the plain lever
            // sprite.
            Assert.Equal(5, Regex.Matches(host.Show("Door"), @"Lever_\d @\((495|785),\d+\) \[lever\]").Count);
            Assert.False(Marked(host));
            host.Run("wait 7");
            Assert.True(Marked(host));
        }
    }
}
