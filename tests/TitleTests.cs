/*
 * Checks the title scene: the login and password-reset popups, a saved account's sign-in once the
 * scene runs, the other-apps list and its offline cache, the back key's quit dialog, and returning
 * from the save slots. Login only fills the popup fields, so each test taps Confirm itself and can
 * assert on the text that Run returns.
 */
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class TitleTests
    {
        /// <summary>
        /// The labels are quoted because Show renders text contents in double quotes, as the toast
        /// checks also show.
        /// </summary>
        static readonly string[] apps = { "\"Clock\"", "\"Coins\"", "\"Shapes\"" };

        /// <summary>The title once its scene-transition cover has gone.</summary>
        static Host Title()
        {
            var host = Play.Start("Title");
            host.Run("wait 0.6");
            return host;
        }

        static Host Login(string email, string password, Host host = null)
        {
            // Passing a host keeps its state, such as being offline, across repeated logins. With
            // no host, a new title is opened.
            host ??= Title();
            host.Run("tap LoginButton");
            host.Run("type LoginPopup/Email " + email);
            host.Run("type LoginPopup/Password " + password);
            return host;
        }

        [Fact]
        public void BackFromTheSaveSlotsTheTitleTakesTapsAgain()
        {
            var host = Play.Start("SaveSlot");
            host.Run("wait 1");
            host.Run("tap BackButton");
            host.Run("wait 2");
            host.Run("tap LoginButton");
            host.Run("wait 0.6");
            Assert.DoesNotContain("scale 0", host.Show("LoginPopup"));
        }

        [Fact]
        public void TheOfflineAccountDropsTheSignInAndLoadsSaveSlot()
        {
            var host = Login("master", "000000");
            host.Run("tap LoginPopup/Confirm");
            host.Run("wait 0.1");

            Assert.DoesNotContain("Authentication", host.Show());
            Assert.Equal("SaveSlot", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void EveryOtherAccountIsRefusedEmptyFieldsAndOfflineAreToldApart()
        {
            var host = Login("kid@example.com", "123456");
            // Run returns the tap's output, so this pattern needs the loading message followed,
            // possibly after other lines, by the refusal.
            Assert.Matches("로그인 중\n(.|\n)*입력한 계정이 올바르지 않습니다", host.Run("tap LoginPopup/Confirm"));
            host.Run("wait 1");
            Assert.Contains("Message @(640,60) \"입력한 계정이 올바르지 않습니다\"", host.Show("Toast"));
            Assert.Contains("Authentication", host.Show());

            Login("", "", host);
            // Here the missing-account message must be on the very next line after the loading
            // message.
            Assert.Matches("로그인 중\n계정을 입력해주세요", host.Run("tap LoginPopup/Confirm"));

            // Once the host is offline, the same credentials give the connection message instead
            // of the refusal.
            host.Run("offline");
            Login("kid@example.com", "123456", host);
            host.Run("tap LoginPopup/Confirm");
            host.Run("wait 1");
            Assert.Contains("\"인터넷 연결을 확인해주세요\"", host.Show("Toast"));
        }

        [Fact]
        public void PasswordResetIsRefusedAnEmptyEmailIsAskedForAndBothPopupsClose()
        {
            var host = Title();
            host.Run("tap LoginButton");
            host.Run("tap LoginPopup/ResetPassword");
            host.Run("type PasswordResetPopup/Email kid@example.com");
            host.Run("tap PasswordResetPopup/Confirm");
            host.Run("wait 1");
            Assert.Contains("\"입력한 이메일이 올바르지 않습니다\"", host.Show("Toast"));

            // With no text after the path the field is left empty, which gives the empty-email
            // toast.
            host.Run("type PasswordResetPopup/Email");
            host.Run("tap PasswordResetPopup/Confirm");
            host.Run("wait 1");
            Assert.Contains("\"이메일을 입력해주세요\"", host.Show("Toast"));

            host.Run("tap PasswordResetPopup/Close");
            host.Run("wait 1");
            Assert.StartsWith("PasswordResetPopup @(640,360) scale 0", host.Show("PasswordResetPopup"));
            host.Run("tap LoginPopup/Close");
            host.Run("wait 1");
            Assert.StartsWith("LoginPopup @(640,360) scale 0", host.Show("LoginPopup"));
        }

        [Fact]
        public void ASavedAccountTriesToSignInWhenTheTitleOpensAndIsRefused()
        {
            var host = Play.Start("Title");
            // The keys are written after Start but before any wait, and the refusal is expected
            // during the following wait.
            PlayerPrefs.SetString("Com.ValvaNex.Kidmath.Auth.Authentication.USER_DATA", "{\"email\":\"kid@example.com\",\"name\":\"Kid\"}");
            PlayerPrefs.SetString("Com.ValvaNex.Kidmath.Auth.Authentication.PASSWORD", "123456");

            Assert.Matches("로그인 중\n(.|\n)*입력한 계정이 올바르지 않습니다", host.Run("wait 1"));
            Assert.Contains("\"입력한 계정이 올바르지 않습니다\"", host.Show("Toast"));
            Assert.Contains("LoginButton", host.Show());
        }

        [Fact]
        public void TheMoreAppsAreListedAndTheSecondOpensItsStorePageAfterTheBlock()
        {
            var host = Title();
            Assert.All(apps, label => Assert.Contains(label, host.Show("MoreButtonGroup")));

            // A drag that starts and ends at one point presses the button at child 2 of the group.
            Vector2 second = Host.ScreenPoint(GameObject.Find("MoreButtonGroup").transform.GetChild(2).gameObject);
            host.Drag(second, second);
            // Right after the press the block is up and no url has been logged. A second later the
            // url is logged and the block is gone.
            Assert.Contains("Canvas", host.Show("UIBlock (singleton)"));
            Assert.DoesNotContain(host.log, l => l.StartsWith("[url]"));

            host.Run("wait 1");
            Assert.Contains("[url] market://details?id=com.example.coins", host.log);
            Assert.DoesNotContain("Canvas", host.Show("UIBlock (singleton)"));
        }

        [Fact]
        public void OfflineTheMoreAppsComeFromTheCacheOrNotAtAll()
        {
            string data = Play.NewData();
            // The first host runs online for 0.1 seconds on the shared data, which fills the cache
            // that the second, offline host shows.
            new Host(data, "Title").Run("wait 0.1");
            var host = new Host(data, "Title");
            host.Run("offline");
            host.Run("wait 0.1");
            Assert.All(apps, label => Assert.Contains(label, host.Show("MoreButtonGroup")));

            // With fresh data and no connection there is no cache, so no cloned buttons appear.
            host = Play.Start("Title");
            host.Run("offline");
            host.Run("wait 0.1");
            Assert.DoesNotContain("(Clone)", host.Show("MoreButtonGroup"));
        }

        [Fact]
        public void TheBackKeyAsksToQuitYesEndsTheGameAndNoOnlyClosesIt()
        {
            var host = Title();
            Assert.Contains("[dialog] 종료하시겠습니까? [yes: 예] [no: 아니오]", host.Run("key escape"));

            // Answering no keeps the game running and the title usable, and the back key opens the
            // dialog again.
            host.Run("dialog no");
            Assert.False(host.quit);
            Assert.Contains("LoginButton", host.Show());
            Assert.Contains("[dialog] 종료하시겠습니까?", host.Run("key escape"));
            host.Run("dialog yes");
            Assert.True(host.quit);
        }
    }
}
