using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Com.ValvaNex.Kidmath.Auth;
using Com.ValvaNex.Kidmath.Main;
using Com.ValvaNex.Kidmath.Messaging;
using Com.ValvaNex.Kidmath.SceneController;
using Com.ValvaNex.Kidmath.Splash;
using Com.ValvaNex.Kidmath.UI;
using Com.ValvaNex.Kidmath.Util;
using Example;
using Firebase.Database;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The game's parts that no scene calls, each started by the test as its caller would.</summary>
    public class MiscTests
    {
        [Theory]
        [InlineData("0.9.9", UpdateHelper.VersionState.Old)]
        [InlineData("1.0.0", UpdateHelper.VersionState.Newest)]
        [InlineData("1.0.1", UpdateHelper.VersionState.Newest)]
        public void UpdateCheckComparesTheAppVersionWithTheDatabasePartByPart(string version, UpdateHelper.VersionState state)
        {
            var host = Play.Start("UpdateCheck", version);
            var helper = Object.FindObjectOfType<UpdateHelper>();
            bool completed = false;
            helper.onInitCompleted = () => completed = true;

            host.Run("tap Check");

            Assert.True(completed && helper.inited);
            Assert.Equal(state, helper.versionState);
        }

        [Fact]
        public void UpdateCheckFailsWithNullWhenTheDatabaseHoldsNoVersion()
        {
            var host = Play.Start("UpdateCheck");
            FirebaseDatabase.DefaultInstance.RootReference.Child("app").UpdateChildrenAsync(new Dictionary<string, object> { ["version"] = null });
            var helper = Object.FindObjectOfType<UpdateHelper>();
            string failed = null;
            helper.onInitFailed = reason => failed = reason;

            host.Run("tap Check");

            Assert.Equal("null", failed);
            Assert.True(helper.inited);
        }

        [Fact]
        public void ResumingOnALaterDayRestartsFromTheSplashWithoutTheSession()
        {
            const string connectDate = "Com.ValvaNex.Kidmath.Auth.Authentication.CONNECT_DATE";
            var host = Play.Start("DayChange");
            Authentication.instance.entered = true;

            host.Run("pause");
            Assert.Equal(DateTime.Today.ToString(), PlayerPrefs.GetString(connectDate));
            host.Run("resume");
            host.Run("wait 0.5");
            Assert.Contains("Authentication", host.Show());

            host.Run("pause");
            PlayerPrefs.SetString(connectDate, DateTime.Today.AddDays(-1).ToString());
            host.Run("resume");
            host.Run("wait 0.5");
            Assert.DoesNotContain("Authentication", host.Show());
            Assert.Contains("Logo", host.Show());
        }

        [Fact]
        public void ActivityPlayTestOpensTheWeeksActivityOrTheSample()
        {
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
        public void OldLevelControllerReadsPointsAndWritesTheActivityToPlay()
        {
            var host = Play.Start("OldLevel");
            var level = Object.FindObjectOfType<SceneLevel>();
            PlayerPrefs.SetInt("player_point", 12);

            Assert.Equal("12", level.GetPoint());
            Engine.RunOnMain(() => level.PlayActivity("a", 1, 2));
            Assert.Equal("A01_03", Intent.GetValue("activityID"));
            Assert.Equal(2, level.GetActivityIndex());
            host.Run("wait 0.1");
            Assert.Equal("ActivityPlay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void MailCarriesTheAppVersionOsAndDeviceAndTheOsVersionIsRead()
        {
            var host = Play.Start();

            UtilMailling.SendMail("Hello", "KidMath", "help@example.com", "Hi");

            Assert.Contains($"[url] mailto:help@example.com?subject=Hello&body=KidMath 앱 : 1.0.0%0AOS Version : {SystemInfo.operatingSystem}%0A기기 : {SystemInfo.deviceModel}%0A%0A내용 : %0AHi", host.log);
            Assert.Equal("9", UtilSystemInfo.GetAndroidOSVersionString());
            Assert.Equal(new[] { 9 }, UtilSystemInfo.GetAndroidOSVersionIntArray());
        }

        [Fact]
        public void VideoSplashPlaysAfterASecondAndFinishesAtTheVideosEnd()
        {
            var host = Play.Start("VideoSplash");
            var splash = Object.FindObjectOfType<VideoSplash>();
            bool finished = false;
            splash.onFinished = () => finished = true;

            Engine.RunOnMain(splash.Excute);
            host.Run("wait 2.9");
            Assert.False(finished);
            host.Run("wait 0.2");
            Assert.True(finished);
        }

        static readonly string[] Numbers = { "일", "이", "삼", "사", "오", "육", "칠", "팔", "구", "십" };

        /// <summary>Opens the gate and reads the number its prompt spells.</summary>
        static int OpenGate(Host host)
        {
            host.Run("tap OpenGate");
            return Array.IndexOf(Numbers, Regex.Match(host.Show("Password"), "\"(.)\"").Groups[1].Value) + 1;
        }

        [Fact]
        public void ParentalGateSubmitsAfterHoldingThePromptedNumberForThreeSeconds()
        {
            var host = Play.Start("Controls");
            bool submitted = false;
            Object.FindObjectOfType<UISimplePasswordSubmitPopup>().onSubmit = () => submitted = true;
            int number = OpenGate(host);

            host.Run($"hold Number{number} 2.5");
            Assert.False(submitted);
            host.Run($"hold Number{number} 3.1");
            Assert.True(submitted);
        }

        [Fact]
        public void ParentalGateHidesOnAnotherNumberOrAfterThreeIdleSeconds()
        {
            var host = Play.Start("Controls");
            host.Run($"tap Number{OpenGate(host) % 10 + 1}");
            host.Run("wait 0.6");
            Assert.Contains("Gate @(640,360) scale 0", host.Show("Gate"));

            OpenGate(host);
            host.Run("wait 2.8");
            Assert.DoesNotContain("scale 0", host.Show("Gate"));
            host.Run("wait 0.8");
            Assert.Contains("Gate @(640,360) scale 0", host.Show("Gate"));
        }

        [Fact]
        public void LevelPopupsShowTheLevelAndReportMonthsAndTheCarouselPages()
        {
            var host = Play.Start("Controls");
            var months = new List<int>();
            Object.FindObjectOfType<UILevelMonthPopup>().OnSelectedMonth = months.Add;

            host.Run("tap OpenMonths");
            host.Run("tap Month3");
            Assert.Equal(new[] { 3 }, months);

            Engine.RunOnMain(() =>
            {
                Object.FindObjectOfType<UILevelActivityPopup>().Show(1, new[] { Build.Sprite("A01_01"), Build.Sprite("A01_02") });
                Object.FindObjectOfType<UIActivityScrollView>().SetIndex(3);
            });
            string popup = host.Show("ActivityPopup");
            Assert.Contains("Icon1 @(400,360) [A01_01]", popup);
            Assert.Contains("Icon2 @(560,360) [A01_02]", popup);
            Assert.Contains("BackgroundB", popup);
            Assert.DoesNotContain("BackgroundA", popup);

            string carousel = host.Show("ActivityScrollView");
            Assert.Contains("Content @(240,560)", carousel);
            Assert.Contains("Dot4 @(680,440) [dot]\n", carousel);
            Assert.Equal(4, Regex.Matches(carousel, @"\[dot\] alpha 0").Count);
        }

        [Fact]
        public void RotateObjectSpinsAboutZEveryFrame()
        {
            var host = Play.Start("Controls");
            host.Run("wait 1");
            Assert.Equal(181f, GameObject.Find("Rotator").transform.eulerAngles.z, 2);
        }
    }
}
