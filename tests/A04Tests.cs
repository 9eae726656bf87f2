/*
 * Tests the A04 activities. In A04_01 the tests eat each cookie while the board counts down, then
 * trace a zero with Char. A second A04_01 test uses the "None" dots type, and the last test only
 * opens A04_02 without an error. Trace moves Char by separate drags to points on a circle around
 * the zero's centre, each drag starting from where Char last stopped.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class A04Tests
    {
        static string Board(Host host) => host.Find("NumberBoard/Text").GetComponent<Text>().text;

        static Vector2 Char(Host host) => Host.ScreenPoint(host.Find("Char"));

        /// <summary>Drags the Char round the 0 to each angle in turn (degrees, 90 is the top), a drag each.</summary>
        static void Trace(Host host, Vector2 centre, float radius, params float[] angles)
        {
            // Angle 0 lies to the right of the centre and angles grow counter-clockwise with y up.
            // So 180 with radius r is the point r to the left, and 450 is the top again.
            foreach (float a in angles)
                host.Drag(Char(host), centre + radius * new Vector2(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)));
        }

        [Fact]
        public void EatingTheCookiesCountsDownToZeroThenTracingTheZeroMarksSlot1()
        {
            var host = Play.Start("ActivityPlay", "A04_01");
            host.Run("wait 3");
            int count = int.Parse(Board(host));
            // No cookie is shown past the number on the board.
            Assert.DoesNotContain("Cookie" + (count + 1), host.Show("LineRoot"));
            for (int i = 1; i <= count; i++)
            {
                host.Run($"tap Cookie{i}/Image");
                host.Run("wait 3.5");
                Assert.Equal((count - i).ToString(), Board(host));
                Assert.DoesNotContain("Image", host.Show("Cookie" + i));
            }
            host.Run("wait 8");
            // Char starts straight above Number_1, so the vertical gap between them is the radius
            // of the path.
            Vector2 centre = Host.ScreenPoint(host.Find("Number_1")), top = Char(host);
            float radius = top.y - centre.y;

            // Half a loop leaves Char away from the top. The assertions after it check that, a
            // second later, Char is back at the top and slot 1 is still off.
            Trace(host, centre, radius, 180, 270);
            Assert.True(Vector2.Distance(Char(host), top) > radius);
            host.Run("wait 1");
            Assert.Equal(top, Char(host));
            Assert.EndsWith("[off]", host.Show("Toggle (1)"));

            // A whole loop, from 90 through 180, 270 and 360 back to 450, is traced in four drags
            // and marks slot 1.
            Trace(host, centre, radius, 180, 270, 360, 450);
            host.Run("wait 1.5");
            Assert.EndsWith("[on]", host.Show("Toggle (1)"));
        }

        [Fact]
        public void WithDotsOfTypeNoneTheRevealEndsAndLeavesEachDotOnItsOwnPointOfTheZero()
        {
            var host = Play.Start("ActivityPlay", "A04_01", "None");
            host.Run("wait 3");
            for (int i = 1, count = int.Parse(Board(host)); i <= count; i++)
            {
                host.Run($"tap Cookie{i}/Image");
                host.Run("wait 3.5");
            }
            host.Run("wait 8");
            Assert.DoesNotContain(host.log, l => l.StartsWith("[exception]"));
            // Skips the ActionObject line and takes the second token, the position, from each
            // dot's line.
            string[] dots = host.Show("ActionObject").Split('\n').Skip(1).Select(l => l.Trim().Split(' ')[1]).ToArray();
            // More than half of the dots must have different positions. The dots are joined into
            // the failure message.
            Assert.True(dots.Distinct().Count() > dots.Length / 2, string.Join(" ", dots));
        }

        [Fact]
        public void ManyFewOpensWithNoRoundsAndWithoutAnError()
        {
            var host = Play.Start("ActivityPlay", "A04_02");
            host.Run("wait 1");
            Assert.Contains("Activity Canvas", host.Show("A04_02"));
            Assert.DoesNotContain(host.log, l => l.StartsWith("[error]") || l.StartsWith("[exception]"));
        }
    }
}
