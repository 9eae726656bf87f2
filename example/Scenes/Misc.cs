using System;
using System.Linq;
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.Kidmath.Main;
using Com.ValvaNex.Kidmath.SceneController;
using Com.ValvaNex.Kidmath.Test;
using Com.ValvaNex.Kidmath.UI;
using Com.ValvaNex.Kidmath.Util;
using Com.ValvaNex.MSUI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Small scenes for the game's parts that no scene of the game holds: each holds one part as a
    /// scene file would, makes the call its missing caller would make and prints or shows the result.
    /// </summary>
    public static class MiscScenes
    {
        /// <summary>`UpdateCheck [VERSION]`: the app's version (player settings) and the update helper, started by Check; prints the version state or the failure.</summary>
        [Scene("UpdateCheck")]
        static void UpdateCheck(Host host)
        {
            if (host.args.Length > 0) Application.version = host.args[0];
            Build.Camera();
            var helper = Build.Object("UpdateHelper").Add<UpdateHelper>();
            helper.onInitCompleted = () => Debug.Log("update check: " + helper.versionState);
            helper.onInitFailed = reason => Debug.Log("update check failed: " + reason);
            Build.Button("Check", Build.Canvas().transform, helper, "Init");
        }

        /// <summary>`ActivityPlayTest LEVEL MONTH WEEK` (e.g. A 1 2), or `ActivityPlayTest Sample` (the Sample button pressed).</summary>
        [Scene("ActivityPlayTest")]
        static void ActivityPlayTest(Host host)
        {
            Build.Camera();
            var test = Build.Object("SceneActivityPlayTest").Add<SceneActivityPlayTest>();
            string[] a = host.args.Length == 3 ? host.args : new[] { "A", "1", "1" };
            test.Set("level", Enum.Parse<Category.Level>(a[0], true)).Set("month", int.Parse(a[1])).Set("week", int.Parse(a[2]));
            test.isSample = host.args.Length == 1 && host.args[0] == "Sample";
        }

        /// <summary>
        /// The old level scene: its controller's points, the month popup (Months opens it) and the
        /// activity popup with the chosen month's level-A icons; an icon plays that activity.
        /// </summary>
        [Scene("OldLevel")]
        static void OldLevel()
        {
            Build.Camera();
            Transform canvas = Build.Canvas().transform;
            var level = Build.Object("SceneLevel").Add<SceneLevel>();
            Build.Text("Point", canvas, level.GetPoint(), 500, 300);

            int month = 1;
            var activity = Build.UI("LevelActivityPopup", canvas, 0, 0, 0, 0).Add<UILevelActivityPopup>();
            var activityBody = Popup("ActivityPopup", activity.transform, 800, 500);
            var backgrounds = new[] { Build.Image("BackgroundA", activityBody.transform, 0, 0, 800, 500, "level_a_bg"), Build.Image("BackgroundB", activityBody.transform, 0, 0, 800, 500, "level_b_bg") };
            var icons = new Image[4];
            for (int i = 0; i < icons.Length; i++)
            {
                int index = i;
                icons[i] = Build.Image("Icon" + (i + 1), activityBody.transform, -240 + i * 160, 0, 120, 120);
                icons[i].gameObject.Add<Button>().onClick.AddListener(() => level.PlayActivity("A", month, index));
            }
            activity.Set("popup", activityBody).Set("backgroundImages", backgrounds).Set("iconImages", icons);

            var months = Build.UI("LevelMonthPopup", canvas, 0, 0, 0, 0).Add<UILevelMonthPopup>();
            var monthBody = Popup("MonthPopup", months.transform, 800, 500);
            var monthButtons = new System.Collections.Generic.List<MSButton>();
            for (int i = 0; i < 12; i++)
            {
                var button = Build.Image("Month" + (i + 1), monthBody.transform, -300 + i % 6 * 120, 80 - i / 6 * 160, 100, 100).gameObject.Add<MSButton>();
                Build.Text("Label", button.transform, "", 0, 0, 100, 100);
                monthButtons.Add(button);
            }
            months.Set("popup", monthBody).Set("buttonList", monthButtons);
            months.OnSelectedMonth = m =>
            {
                month = m;
                months.Hide();
                activity.Show(0, Enumerable.Range(1, 4).Select(w => Resources.Load<Sprite>($"ActivityIcon/A{m:D2}_{w}")).ToArray());
            };
            Build.Button("Months", canvas, months, "Show", -300, -300);
        }

        /// <summary>The video splash, started as the scene starts, and its player holding a two-second video; prints when the splash finishes.</summary>
        [Scene("VideoSplash")]
        static void VideoSplash()
        {
            Build.Camera();
            var player = Build.Object("Video").Add<MediaPlayerCtrl>();
            player.length = 2;
            var splash = player.gameObject.Add<Com.ValvaNex.Kidmath.Splash.VideoSplash>().Set("videoPlayer", player);
            splash.onFinished = () => Debug.Log("video splash finished");
            splash.Excute();
        }

        /// <summary>
        /// The controls no scene uses: the carousel with its dots, a spinning object and the parental
        /// gate, opened by OpenGate, that guards the support mail.
        /// </summary>
        [Scene("Controls")]
        static void Controls()
        {
            Build.Camera();
            Transform canvas = Build.Canvas().transform;

            var scroll = Build.Image("ActivityScrollView", canvas, 0, 200, 400, 200).gameObject.Add<ScrollRect>();
            scroll.content = (RectTransform)Build.UI("Content", scroll.transform, 800, 0, 2000, 200).transform;
            var dots = new Image[5];
            var view = scroll.gameObject.Add<UIActivityScrollView>();
            for (int i = 0; i < dots.Length; i++)
            {
                int page = i;
                dots[i] = Build.Image("Dot" + (i + 1), scroll.transform, -80 + i * 40, -120, 20, 20, "dot");
                dots[i].gameObject.Add<Button>().onClick.AddListener(() => view.SetIndex(page));
            }
            view.Set("count", 5).Set("indexImages", dots).Set("scrollRect", scroll).Set("scrollSpeed", 0.3f);

            Build.Object("Rotator", canvas, 500, 250).Add<RotateObject>();

            var gate = Build.UI("SimplePasswordSubmitPopup", canvas, 0, 0, 0, 0).Add<UISimplePasswordSubmitPopup>();
            var gateBody = Popup("Gate", gate.transform, 800, 500);
            var progress = Build.Image("Progress", gateBody.transform, 0, -200, 600, 30);
            var numbers = new GameObject[10];
            for (int i = 0; i < numbers.Length; i++)
            {
                // A number reports its press and its release: one MSButton for each.
                var number = Build.Image("Number" + (i + 1), gateBody.transform, -300 + i % 5 * 150, 60 - i / 5 * 150, 100, 100).gameObject;
                number.Add<MSButton>();
                number.Add<MSButton>().Set("type", MSButton.Type.UP);
                numbers[i] = number;
            }
            gate.Set("body", gateBody).Set("buttons", numbers)
                .Set("passwordText", Build.Text("Password", gateBody.transform, "", 0, 200, 600, 50))
                .Set("progressImage", progress);
            gate.onSubmit = () => UtilMailling.SendMail("문의", "Game", "help@example.com", "Android " + UtilSystemInfo.GetAndroidOSVersionString());
            Build.Button("OpenGate", canvas, gate, "Show", -500, -300);
        }

        /// <summary>A popup body that shows at once and hides by shrinking.</summary>
        static MSPopup Popup(string name, Transform parent, float width, float height) =>
            Build.Image(name, parent, 0, 0, width, height).gameObject.Add<MSPopup>()
                .Set("canShow", true).Set("canHide", true)
                .Set("hideValueTypeFlag", MSComponent.ValueTypeFlag.SCALE);
    }
}
