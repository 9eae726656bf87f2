/*
 * Tests parts of the game that no game scene holds, each from its own small scene started by
 * Play.Start. The update check compares the app version with the Firebase database, and resuming
 * on a later day restarts the game. Other tests cover the ActivityPlayTest and OldLevel launchers,
 * the video splash, the parental gate, the carousel and the rotator. Most checks read the Host's
 * output and log lines such as "[url]" or "[video]".
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Com.ValvaNex.Kidmath.Auth;
using Com.ValvaNex.Kidmath.Messaging;
using Example;
using Firebase.Database;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The game's parts that no game scene holds, each played through its small scene.</summary>
    public class MiscTests
    {
        [Theory]
        [InlineData("0.9.9", "Old")]
        [InlineData("1.0.0", "Newest")]
        [InlineData("1.0.1", "Newest")]
        [InlineData("1.0.0.1", "Newest")]
        public void UpdateCheckComparesTheAppVersionWithTheDatabasePartByPart(string version, string state)
        {
            var host = Play.Start("UpdateCheck", version);
            Assert.Contains("update check: " + state, host.Run("tap Check"));
        }

        [Fact]
        public void UpdateCheckFailsWithNullWhenTheDatabaseHoldsNoVersionAndWithFormatOnALetter()
        {
            var host = Play.Start("UpdateCheck");
            // Clears app/version in the database, so the check fails with "null".
            FirebaseDatabase.DefaultInstance.RootReference.Child("app").UpdateChildrenAsync(new Dictionary<string, object> { ["version"] = null });
            Assert.Contains("update check failed: null", host.Run("tap Check"));

            // A letter in the version makes it fail with "format" instead.
            host = Play.Start("UpdateCheck", "1.0.x");
            Assert.Contains("update check failed: format", host.Run("tap Check"));
        }

        [Fact]
        public void ResumingOnALaterDayRestartsFromTheSplashWithoutTheSession()
        {
            // The PlayerPrefs key where a pause stores the connect date.
            const string connectDate = "Com.ValvaNex.Kidmath.Auth.Authentication.CONNECT_DATE";
            var host = Play.Start();
            host.Run("wait 5");
            Assert.Contains("LoginButton", host.Show());
            // Set directly, so the game counts as entered when it pauses.
            Authentication.instance.entered = true;

            host.Run("pause");
            Assert.Equal(DateTime.Today.ToString(), PlayerPrefs.GetString(connectDate));
            host.Run("resume");
            host.Run("wait 0.5");
            Assert.Contains("Authentication", host.Show());

            host.Run("pause");
            // Backdating the saved date by a day makes the next resume go back to the splash,
            // which shows Logo and no Authentication.
            PlayerPrefs.SetString(connectDate, DateTime.Today.AddDays(-1).ToString());
            host.Run("resume");
            host.Run("wait 0.5");
            Assert.DoesNotContain("Authentication", host.Show());
            Assert.Contains("Logo", host.Show());
        }

        [Fact]
        public void ActivityPlayTestOpensTheWeeksActivityOrTheSample()
        {
            // The arguments are level, month and week, and give activity A02_03 with month 2.
            var host = Play.Start("ActivityPlayTest", "A", "2", "3");
            host.Run("wait 0.1");
            Assert.Equal("A02_03", Intent.GetValue("activityID"));
            Assert.Equal(2, Intent.GetValue("activityMonth"));
            Assert.Equal("ActivityPlay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            host = Play.Start("ActivityPlayTest", "Sample");
            host.Run("wait 0.1");
            Assert.Contains("\nSampleActivity @", host.Show());
        }

        [Fact]
        public void OldLevelShowsThePointsAndPlaysTheIconPickedInTheMonthsPopup()
        {
            string data = Play.NewData();
            // The first Host only creates the data, and the point is then set before the second
            // Host reads it.
            new Host(data, "OldLevel");
            PlayerPrefs.SetInt("player_point", 12);
            var host = new Host(data, "OldLevel");
            Assert.Contains("\"12\"", host.Show("Point"));

            host.Run("tap Months");
            host.Run("wait 0.5");
            host.Run("tap Month2");
            host.Run("wait 0.5");
            Assert.Contains("Icon3 @(720,360) [A02_3]", host.Show("ActivityPopup"));
            host.Run("tap Icon3");
            host.Run("wait 0.1");
            Assert.Equal("A02_03", Intent.GetValue("activityID"));
            Assert.Equal("ActivityPlay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void VideoSplashPlaysAfterASecondThenFinishesAtTheVideosEnd()
        {
            var host = Play.Start("VideoSplash");
            // The video starts between 0.9 and 1.1 seconds.
            Assert.DoesNotContain("[video] play", host.Run("wait 0.9"));
            Assert.Contains("[video] play", host.Run("wait 0.2"));
            Assert.Matches(@"\[video\] end\nvideo splash finished", host.Run("wait 5"));
        }

        /// <summary>
        /// The word at index i stands for i + 1.
        /// </summary>
        static readonly string[] Numbers = { "일", "이", "삼", "사", "오", "육", "칠", "팔", "구", "십" };

        /// <summary>Opens the gate and reads the number its prompt spells.</summary>
        static int OpenGate(Host host)
        {
            host.Run("tap OpenGate");
            // A character not in Numbers gives 0, since IndexOf returns -1.
            return Array.IndexOf(Numbers, Regex.Match(host.Show("Password"), "\"(.)\"").Groups[1].Value) + 1;
        }

        [Fact]
        public void ParentalGateSendsTheSupportMailAfterHoldingThePromptedNumberForThreeSeconds()
        {
            var host = Play.Start("Controls");
            int number = OpenGate(host);

            // A hold of 2.5 seconds is too short to send anything, and a hold of 3.1 sends the
            // mail exactly once.
            host.Run($"hold Number{number} 2.5");
            Assert.DoesNotContain(host.log, l => l.StartsWith("[url]"));
            host.Run($"hold Number{number} 3.1");
            string mail = Assert.Single(host.log, l => l.StartsWith("[url] mailto:"));
            // %0A is a URL-encoded line break between the version, the OS and the device lines.
            Assert.Contains($"1.0.0%0AOS Version : {SystemInfo.operatingSystem}%0A기기 : {SystemInfo.deviceModel}", mail);
        }

        [Fact]
        public void ParentalGateHidesOnAnotherNumberOrAfterThreeIdleSeconds()
        {
            var host = Play.Start("Controls");
            // number % 10 + 1 is always another number from 1 to 10, so 10 gives 1 and 3 gives 4.
            host.Run($"tap Number{OpenGate(host) % 10 + 1}");
            host.Run("wait 0.6");
            Assert.Contains("Gate @(640,360) scale 0", host.Show("Gate"));
            Assert.DoesNotContain(host.log, l => l.StartsWith("[url]"));

            OpenGate(host);
            // The open gate is still shown at 2.8 seconds and scaled to 0 by 3.6.
            host.Run("wait 2.8");
            Assert.DoesNotContain("scale 0", host.Show("Gate"));
            host.Run("wait 0.8");
            Assert.Contains("Gate @(640,360) scale 0", host.Show("Gate"));
        }

        [Fact]
        public void TheCarouselsDotTurnsToItsPageAndLightsOnlyItself()
        {
            var host = Play.Start("Controls");
            Assert.Contains("Content @(1440,560)", host.Show("ActivityScrollView"));
            host.Run("tap Dot3");
            string carousel = host.Show("ActivityScrollView");
            Assert.Contains("Content @(640,560)", carousel);
            // The line ends right after [dot], so Dot3 has no alpha 0.
            Assert.Contains("Dot3 @(640,440) [dot]\n", carousel);
            // The other four dots are exactly the four with alpha 0.
            Assert.Equal(4, Regex.Matches(carousel, @"\[dot\] alpha 0").Count);
        }

        [Fact]
        public void RotateObjectTurnsAboutZ()
        {
            var host = Play.Start("Controls");
            // The check allows the angle to differ from 3 degrees after rounding to one decimal
            // place.
            host.Run("wait 1");
            // m_fSpeed (3) degrees a second, whatever the frame rate.
            Assert.Equal(3f, GameObject.Find("Rotator").transform.eulerAngles.z, 1);
        }
    }
}
