/*
 * Plays A01_04 on a Host. Start reads from the bubble how many balls to throw, and Throw taps the
 * ball machine that many times. The tests then press btn_answer and follow the balls, the
 * dolphins' animations, the sounds and slot 1 of CorrectQuizGroup over timed waits.
 */
using System.Text.RegularExpressions;
using Example;
using Xunit;

namespace Tests
{
    public class A01_04Tests
    {
        /// <summary>Starts A01_04 until the machine opens; returns the count the bubble asks for (its last ball appearing: all of them, vanishing: one fewer).</summary>
        static int Start(out Host host)
        {
            host = Play.Start("ActivityPlay", "A01_04");
            host.Run("wait 7");
            string bubble = host.Show("Bubble");
            int balls = Regex.Matches(bubble, "Circle").Count;
            // For example, four Circle entries with <appear> give 4, and four without it give 3.
            return bubble.Contains("<appear>") ? balls : balls - 1;
        }

        static void Throw(Host host, int count)
        {
            for (int i = 0; i < count; i++) host.Run("tap ballmachine_Event");
        }

        /// <summary>Where the object at path is on the screen.</summary>
        static (int x, int y) Position(Host host, string path)
        {
            // Reads the first @(x,y) in the dump; negative coordinates are allowed.
            Match m = Regex.Match(host.Show(path), @"@\((-?\d+),(-?\d+)\)");
            return (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
        }

        [Fact]
        public void ThrowingTheAskedNumberAndAnsweringFliesTheBallsOverAndMarksTheFirstSlot()
        {
            int target = Start(out Host host);
            Throw(host, target);
            var start = Position(host, "Ball1");
            var end = Position(host, "End1");

            host.Run("tap btn_answer");
            host.Run("wait 0.5");
            // Half a second into the flight the ball is more than 100 above both its start and
            // End1, so it travels in an arc. Another half second lands it exactly on End1.
            Assert.True(Position(host, "Ball1").y > System.Math.Max(start.y, end.y) + 100);
            host.Run("wait 0.5");
            Assert.Equal(end, Position(host, "Ball1"));

            host.Run("wait 3");
            Assert.Contains("[sound] correct", host.log);
            Assert.Contains("Toggle (1) @(55,685) [on]", host.Show("CorrectQuizGroup"));
        }

        [Fact]
        public void AWrongAnswerGivesTheWrongResponseAndResetsTheThrownCountToZero()
        {
            int target = Start(out Host host);
            // One more than asked, or one fewer from 5 up, so the count never equals the target;
            // for example, 3 gives 4 and 5 gives 4.
            Throw(host, target < 5 ? target + 1 : target - 1);

            host.Run("tap btn_answer");
            Assert.Contains("[sound] wrong", host.Run("wait 1.2"));
            Assert.Contains("dolphin_mon @(540,380) <wrong>", host.Show("A01_04"));
            Assert.Contains("dolphin_Right @(950,340) <wrong>", host.Show("A01_04"));
            // Each dolphin returns to idle after its own "wrong" (1 s on the right, 2 s on the left).
            host.Run("wait 1");
            Assert.Contains("dolphin_mon @(540,380) <wrong>", host.Show("A01_04"));
            Assert.Contains("dolphin_Right @(950,340) <idle>", host.Show("A01_04"));
            host.Run("wait 1");
            string shown = host.Show("A01_04");
            Assert.Contains("dolphin_mon @(540,380) <idle>", shown);
            Assert.Contains("Bubble", shown);
            Assert.DoesNotContain("btn_answer", shown);
            Assert.Contains("Toggle (1) @(55,685) [off]", host.Show("CorrectQuizGroup"));

            // Throwing exactly the target now succeeds, which holds only if the earlier wrong
            // throws no longer count.
            Throw(host, target);
            host.Run("tap btn_answer");
            host.Run("wait 4");
            Assert.Contains("Toggle (1) @(55,685) [on]", host.Show("CorrectQuizGroup"));
        }
    }
}
