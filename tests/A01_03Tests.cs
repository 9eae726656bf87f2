/*
 * Drives the A01_03 activity through a Host, reading the asked fish count from the talk bubble and
 * tapping fish until the tray holds that many (or one more). The tests then check the sounds, the
 * check button's state and the first quiz toggle after the reward pause.
 */
using System.Text.RegularExpressions;
using Example;
using Xunit;

namespace Tests
{
    public class A01_03Tests
    {
        /// <summary>Starts A01_03 and waits for the talk bubble; returns the number of fish it asks for.</summary>
        static int Start(out Host host)
        {
            host = Play.Start("ActivityPlay", "A01_03");
            host.Run("wait 2");
            // The first quoted run of digits in the bubble's dump is the asked count: a dump
            // containing "3" in quotes gives 3.
            return int.Parse(Regex.Match(host.Show("Talkbubble/Number"), "\"(\\d+)\"").Groups[1].Value);
        }

        /// <summary>Touches a fish of the asked kind; the line goes down, hooks it and reels it into the tray.</summary>
        static void Catch(Host host, int count)
        {
            for (int i = 0; i < count; i++)
            {
                host.Run("tap FishsArea/Fish0");
                // Each tap gets 2.2 seconds before the next, so the catches follow one another.
                host.Run("wait 2.2");
            }
        }

        [Fact]
        public void CatchingTheAskedNumberOfFishAndCheckingMarksTheFirstSlot()
        {
            int target = Start(out Host host);
            Catch(host, target);
            // Each caught fish shows up once in the locker's dump as Fish0, so the match count
            // equals the fish caught.
            Assert.Equal(target, Regex.Matches(host.Show("CollectUI/Locker"), "Fish0").Count);
            Assert.Contains("[sound] count_" + target, host.log);
            Assert.Contains("CheckBtn @(1170,80) <idle_on>", host.Show("CollectUI"));

            Assert.Contains("[sound] right", host.Run("tap CollectUI/CheckBtn"));
            // A second press during the reward pause counts nothing more.
            host.Run("tap CollectUI/CheckBtn");
            host.Run("wait 3");
            Assert.Contains("Toggle (1) @(55,685) [on]", host.Show("CorrectQuizGroup"));
        }

        [Fact]
        public void AWrongCountGivesTheWrongResponseAndRemovingTheExtraFishMakesItRight()
        {
            int target = Start(out Host host);
            // One fish too many, e.g. 4 when 3 were asked.
            Catch(host, target + 1);

            Assert.Contains("[sound] wrong", host.Run("tap CollectUI/CheckBtn"));
            Assert.Contains("CheckBtn @(1170,80) <wrong>", host.Show("CollectUI"));
            Assert.Contains("Char @(190,510) <wrong>", host.Show("Activity"));
            host.Run("wait 3");
            Assert.Contains("Toggle (1) @(55,685) [off]", host.Show("CorrectQuizGroup"));

            // Tapping the tray image takes a fish back out; the next assertion expects the asked
            // count again.
            host.Run("tap CollectUI/Image");
            host.Run("wait 1.2");
            Assert.Equal(target, Regex.Matches(host.Show("CollectUI/Locker"), "Fish0").Count);
            host.Run("tap CollectUI/CheckBtn");
            host.Run("wait 3");
            Assert.Contains("Toggle (1) @(55,685) [on]", host.Show("CorrectQuizGroup"));
        }
    }
}
