/*
 * Drives the A01_01 activity through the Host that Play.Start returns. Each test feeds the Host
 * text commands (wait seconds, tap or drag a named object), then checks the text dump that Show
 * gives for an object and the sound lines in host.log.
 */
using System.Text.RegularExpressions;
using Example;
using Xunit;

namespace Tests
{
    /// <summary>A01_01 (ten): shooting the whales that the silhouettes reveal.</summary>
    public class A01_01Tests
    {
        /// <summary>The activity with round 1's whale revealed and the launcher ready.</summary>
        static Host Start()
        {
            Host host = Play.Start("ActivityPlay", "A01_01");
            host.Run("wait 9");
            return host;
        }

        /// <summary>
        /// Takes the dump line from "Toggle (n) " to its end, so a test can check whether it ends
        /// in [on] or [off]. "Toggle (1) " cannot match "Toggle (10)" because the closing bracket
        /// is part of the pattern.
        /// </summary>
        static string Slot(Host host, int n) => Regex.Match(host.Show("CorrectQuizGroup"), $@"Toggle \({n}\) .*").Value;

        [Fact]
        public void ShootingEveryWhaleOfARoundMarksItsSlotRoundNHasNWhales()
        {
            Host host = Start();
            Assert.Contains("Whale1 @", host.Show("Whales"));
            Assert.DoesNotContain("Whale2", host.Show("Whales"));

            host.Run("tap Whale1");
            host.Run("wait 6");
            Assert.EndsWith("[on]", Slot(host, 1));
            Assert.Contains("[sound] count_1", host.log);
            Assert.Contains("[sound] total_1", host.log);

            host.Run("wait 12");
            Assert.Contains("Whale2 @", host.Show("Whales"));
            Assert.DoesNotContain("Whale3", host.Show("Whales"));
            host.Run("tap Whale1");
            host.Run("wait 2.5");
            Assert.EndsWith("[off]", Slot(host, 2));
            // With one of round 2's two whales shot, Slot1's line ends right after [slot], while
            // Slot2, placed 55 lower, is still at alpha 0.
            Assert.Contains("Slot1 @(1230,610) [slot]\n", host.Show("UIEffect"));
            Assert.Contains("Slot2 @(1230,555) [slot] alpha 0", host.Show("UIEffect"));
            host.Run("tap Whale2");
            host.Run("wait 5");
            Assert.EndsWith("[on]", Slot(host, 2));
            Assert.Contains("[sound] total_2", host.log);

            // Every slot height ends its count animation, slot 4 among them.
            for (int n = 3; n <= 5; n++)
            {
                host.Run("wait 12");
                for (int i = 1; i <= n; i++)
                {
                    host.Run("tap Whale" + i);
                    host.Run("wait 2.5");
                }
                host.Run("wait 3");
                Assert.EndsWith("[on]", Slot(host, n));
                Assert.Contains("[sound] total_" + n, host.log);
            }
        }

        [Fact]
        public void AShotReleasedOffTheWhaleMissesCountsNothingAndTheLauncherShootsAgain()
        {
            Host host = Start();
            // Drags 300 to the right from Whale1, so the shot is released away from the whale.
            host.Run("drag Whale1 300 0");
            host.Run("wait 3");
            Assert.Contains("[sound] weapon_shoot", host.log);
            Assert.DoesNotContain("[sound] count_1", host.log);
            Assert.Contains("Whale1 @", host.Show("Whales"));
            Assert.EndsWith("[off]", Slot(host, 1));

            host.Run("tap Whale1");
            host.Run("wait 6");
            Assert.EndsWith("[on]", Slot(host, 1));
        }
    }
}
