/*
 * Builds the level picker in code: a camera, a SceneNewLevel controller, and the canvas parts it
 * reads, namely the level A and B toggles, a vertical scroll of twelve month thumbnails, four week
 * buttons and a full activity popup, all handed over by name through chained Set calls. If the
 * scene is started directly, it first makes sure a player exists and is selected, so the
 * controller has a save to read. The popup builder in turn uses the dropdown builder for its
 * level, month and week choices, and a small helper gives every toggle and month arrow an idle
 * Spine animation.
 */
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.Kidmath.Main;
using Com.ValvaNex.Kidmath.SceneController;
using Com.ValvaNex.Kidmath.UI;
using Com.ValvaNex.MSUI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The level, month and week picker and its activity popup.</summary>
    public static class LevelScene
    {
        /// <summary>
        /// Twelve entries, one per month thumbnail; only the first four have names and the rest are
        /// empty strings.
        /// </summary>
        static readonly string[] monthNames = { "수와 숫자", "입체 도형", "분류하기", "0과 많고 적음", "", "", "", "", "", "", "", "" };

        [Scene("Level")]
        static void Level()
        {
            // Started here rather than from SaveSlot: slot 0, made as SaveSlot makes the first player.
            if (App.selectedPlayerIndex < 0)
            {
                // A player is added only when the database holds none, so an existing first player
                // is reused rather than duplicated.
                if (DB.GetPlayerCount() == 0) DB.AddPlayer(new Player());
                App.selectedPlayerIndex = 0;
            }
            Build.Camera();
            var scene = Build.Object("SceneNewLevel").Add<SceneNewLevel>();
            Sprite[] colors = { Build.Sprite("level_a"), Build.Sprite("level_b") };
            Transform canvas = Build.Canvas().transform;
            var levelB = Build.Image("LevelBBackground", canvas, 0, 0, 1280, 720, "level_b_background").gameObject;
            var levelColor = Build.Image("LevelColor", canvas, 0, 330, 1280, 60);
            var monthLabel = Build.Text("MonthLabel", canvas, "", 0, 330, 400);
            Build.Button("Back", canvas, scene, "Back", -580, 320, 100, 60);

            // Both toggles share one ToggleGroup so choosing one level turns the other off;
            // "AB"[i] names them LevelA and LevelB, stacked at y 200 and 80.
            var group = Build.UI("Levels", canvas).Add<ToggleGroup>();
            var toggles = new Toggle[2];
            var toggleAnims = new SkeletonAnimation[2];
            for (int i = 0; i < 2; i++)
            {
                var image = Build.Image("Level" + "AB"[i], canvas, -560, 200 - 120 * i, 120, 100);
                toggles[i] = image.gameObject.Add<Toggle>();
                toggles[i].group = group;
                toggleAnims[i] = Anim(image.transform);
            }

            var view = Build.Image("Months", canvas, -360, -20, 280, 480);
            // The content is 12 * 160 = 1920 tall, one 160 step per month; thumbnail i sits at 880
            // - 160 * i, so month 1 is at 880 and month 12 at -880, spread evenly about the
            // content's centre.
            var content = Build.UI("Content", view.transform, 0, 0, 280, 12 * 160);
            var scroll = view.gameObject.Add<ScrollRect>();
            scroll.content = (RectTransform)content.transform;
            // Only vertical scrolling is kept, since the months run in a single column.
            scroll.horizontal = false;
            var thumbnails = new UIMonthThumbnail[12];
            for (int i = 0; i < 12; i++)
            {
                var image = Build.Image("Month" + (i + 1), content.transform, 0, 880 - 160 * i, 240, 140);
                thumbnails[i] = image.gameObject.Add<UIMonthThumbnail>()
                    .Set("image", image)
                    .Set("levelColorSprites", colors)
                    .Set("month", Build.Text("Number", image.transform, "", 0, 40))
                    .Set("title", Build.Text("Name", image.transform, "", 0, -20));
            }
            // The arrows sit above and below the month view, which is centred at -20 and 480 tall;
            // both call scene methods by name.
            var prev = Build.Button("PrevMonth", canvas, scene, "PrevMonth", -360, 260, 100, 50);
            var next = Build.Button("NextMonth", canvas, scene, "NextMonth", -360, -300, 100, 50);

            var buttons = new UIActivityButton[4];
            for (int i = 0; i < 4; i++)
            {
                // Two columns and two rows: i % 2 picks x 150 or 450 and i / 2 picks y 130 or
                // -150, so weeks 1 and 2 form the top row and weeks 3 and 4 the bottom.
                var image = Build.Image("Week" + (i + 1), canvas, 150 + 300 * (i % 2), 130 - 280 * (i / 2), 260, 240);
                buttons[i] = image.gameObject.Add<UIActivityButton>()
                    .Set("button", image.gameObject.Add<MSButton>())
                    .Set("levelColorImage", Build.Image("Color", image.transform, 0, 100, 260, 40))
                    .Set("icon", Build.Image("Icon", image.transform, 0, 0, 160, 120))
                    .Set("weekText", Build.Text("Week", image.transform, "", 0, -90))
                    .Set("waitSprite", Build.Sprite("wait"))
                    .Set("levelColorSprites", colors);
            }

            // monthANames and monthBNames receive the same array, so both levels show the same
            // month titles; every week button, thumbnail and the controller share one pair of
            // colour sprites.
            scene.Set("nextScene", "ActivityPlay")
                .Set("prevScene", "SaveSlot")
                .Set("levelToggles", toggles)
                .Set("levelToggleAnims", toggleAnims)
                .Set("levelBBackground", levelB)
                .Set("levelColorImage", levelColor)
                .Set("levelColorSprites", colors)
                .Set("monthANames", monthNames)
                .Set("monthBNames", monthNames)
                .Set("monthLabel", monthLabel)
                .Set("monthThumbnailGroup", view.gameObject.Add<UIMonthThumbnailGroup>().Set("scrollRect", scroll))
                .Set("monthThumbnails", thumbnails)
                .Set("monthButtonAnims", new[] { Anim(prev.transform), Anim(next.transform) })
                .Set("activityButtons", buttons)
                .Set("activityPopup", Popup());

            // The toast lives on its own canvas, and its image ignores raycasts so taps pass
            // through to the picker beneath it.
            var toast = Build.Image("Toast", Build.Canvas("ToastCanvas", 50).transform, 0, -500, 400, 80);
            toast.raycastTarget = false;
            toast.gameObject.Add<UIToast>().Set("messageText", Build.Text("Message", toast.transform, "", 0, 0, 360, 60));
        }

        static SkeletonAnimation Anim(Transform parent)
        {
            var anim = Build.Object("Anim", parent).Add<SkeletonAnimation>();
            // Every toggle and arrow loops the idle animation from the start.
            anim.loop = true;
            anim.AnimationName = "idle";
            return anim;
        }

        /// <summary>The popup: its body (an MSPopup that scales in and out) covers the picker while open.</summary>
        static UIActivityPopup Popup()
        {
            Canvas canvas = Build.Canvas("ActivityPopup", 10);
            var popup = canvas.gameObject.Add<UIActivityPopup>();
            var body = Build.Image("Body", canvas.transform, 0, 0, 1280, 720);
            var msPopup = body.gameObject.Add<MSPopup>()
                .Set("canShow", true).Set("showValueTypeFlag", MSComponent.ValueTypeFlag.SCALE)
                .Set("canHide", true);
            // The body scales both in and out; hideValueTypeFlag is assigned directly because the
            // chain above returns the MSPopup, not a builder.
            msPopup.hideValueTypeFlag = MSComponent.ValueTypeFlag.SCALE;
            Transform b = body.transform;

            var lockToggle = Build.Image("Lock", b, 460, 310, 80, 80).gameObject.Add<Toggle>();
            popup.lockToggle = lockToggle;
            // Row counts match the choices: two levels, twelve months and four weeks.
            popup.levelDropdown = Dropdown("LevelDropdown", b, -350, 200, 2);
            popup.monthDropdown = Dropdown("MonthDropdown", b, -100, 200, 12);
            popup.activityDropdown = Dropdown("WeekDropdown", b, 150, 200, 4);
            popup.monthLabelText = Build.Text("Title", b, "", 0, 300, 600);
            Build.Button("Close", b, popup, "Hide", 580, 310, 80, 80);
            Build.Button("InfoButton", b, popup, "ShowActivityInfo", 420, 200, 160, 60);
            var info = Build.Image("Info", b, 420, -60, 380, 360);
            var basic = Build.Image("Basic", b, -330, -60, 260, 240);
            var difficult = Build.Image("Difficult", b, -40, -60, 260, 240);
            // The unlocked image is a child of the lock toggle, and the two level images share one
            // position over the title.
            popup.Set("unlockStateImage", Build.Image("Unlocked", lockToggle.transform, 0, 0, 80, 80).gameObject)
                .Set("levelImages", new[] { Build.Image("LevelAImage", b, -560, 300, 80, 80).gameObject, Build.Image("LevelBImage", b, -560, 300, 80, 80).gameObject })
                .Set("activityInfoPanel", info.gameObject.Add<UIActivityInfoPanel>().Set("text", Build.Text("Text", info.transform, "", 0, 0, 360, 340)))
                .Set("basicActivityButton", basic.gameObject.Add<MSButton>())
                .Set("basicActivityImage", Build.Image("Thumbnail", basic.transform, 0, 0, 200, 160))
                .Set("difficultActivityButton", difficult.gameObject.Add<MSButton>())
                .Set("difficultActivityImage", Build.Image("Thumbnail", difficult.transform, 0, 0, 200, 160))
                .Set("body", msPopup);
            return popup;
        }

        /// <summary>
        /// A dropdown with its own sorting canvas: the switch, the list of rows (laid out from an
        /// inactive row template) and a screen-wide blocker that closes the open list.
        /// </summary>
        static UIDropdown Dropdown(string name, Transform parent, float x, float y, int rows)
        {
            // The dropdown gets its own canvas with overrideSorting and order 10, so its open list
            // draws above the other parts of the popup body.
            var go = Build.UI(name, parent, x, y, 200, 50);
            var canvas = go.Add<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 10;
            var switchButton = Build.Image("Switch", go.transform, 0, 0, 200, 50).gameObject.Add<MSButton>();
            Build.Text("Label", switchButton.transform, "", 0, 0, 160, 50);
            // The list is rows * 40 tall, one 40-high cell per row, and its offset is half that
            // height plus 25 below the switch; for 12 rows it sits at -265 and is 480 tall,
            // hanging beneath the 50-high switch.
            var list = Build.UI("List", go.transform, 0, -25 - rows * 20, 200, rows * 40);
            var grid = list.Add<GridLayoutGroup>();
            grid.cellSize = new Vector2(200, 40);
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 1;
            var item = Build.Image("Item", list.transform, 0, 0, 200, 40);
            // Placing the blocker at (-x, -y) cancels the dropdown's own offset, so its 1280 by
            // 720 area lands at the body's centre and covers the whole screen.
            var blocker = Build.Image("Blocker", go.transform, -x, -y, 1280, 720).gameObject;
            blocker.Add<Canvas>().overrideSorting = true;
            // The closed and open marks share one spot on the switch, and the single item built
            // above is handed over as itemOrigin for the rows.
            return go.Add<UIDropdown>()
                .Set("switchButton", switchButton)
                .Set("checkOffMark", Build.Image("Closed", switchButton.transform, 80, 0, 30, 30).gameObject)
                .Set("checkOnMark", Build.Image("Open", switchButton.transform, 80, 0, 30, 30).gameObject)
                .Set("itemGroup", list)
                .Set("itemOrigin", item.gameObject.Add<UIDropdownItem>()
                    .Set("labelText", Build.Text("Label", item.transform, "", 0, 0, 200, 40))
                    .Set("button", item.gameObject.Add<MSButton>())
                    .Set("selectedStateImage", Build.Image("Selected", item.transform, -85, 0, 20, 20).gameObject))
                .Set("blocker", blocker.Add<MSButton>());
        }
    }
}
