/*
 * Builds the A01_03 activity's object tree under the canvas that Build.Activity returns. An
 * "Activity" layer holds the rod, the fish area and three hidden fish templates, and a "UI" layer
 * holds the talk bubble and the tray. The parts are wired into the activity's fields only at the
 * end, so both layers and the sound manager must exist before those assignments.
 */
using A01_03_numbers;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>A01_03 (numbers): catch the number of fish the bubble shows and check the tray.</summary>
    public static class A01_03Prefab
    {
        [Prefab("Activities/A01_03")]
        static GameObject A01_03()
        {
            var activity = Build.Activity<A01_03_numbers.A01_03_numbers>("A01_03", 10, out Transform canvas);
            var root = activity.gameObject;
            var game = Build.UI("Activity", canvas, 0, 0, Screen.width, Screen.height);
            var ui = Build.UI("UI", canvas, 0, 0, Screen.width, Screen.height);

            // The rod: its line hangs from BarRoot (pivot at the top), the line's end is its first child.
            var character = Spine("Char", game.transform, -450, 150, 200, 250);
            var bar = Build.Object("BarRoot", character.transform, 100, 50);
            // RotCorrection's 90-degree x turn is applied on top of BarRoot's rotation, so the
            // line's final orientation depends on both.
            bar.transform.localRotation = Quaternion.Euler(-90, 90, 90);
            var correction = Build.Object("RotCorrection", bar.transform);
            correction.transform.localRotation = Quaternion.Euler(90, 0, 0);
            var line = Build.Image("Image", correction.transform, 0, 0, 27.2f, 150);
            // With the pivot at the top, the 150-high line hangs down from its anchor, so End at y
            // -150 sits exactly at its lower tip.
            line.rectTransform.pivot = new Vector2(0.5f, 1);
            Build.Object("End", line.transform, 0, -150);

            var area = Build.UI("FishsArea", game.transform, 150, -40, 700, 240).Add<DrawGizmoPos>();
            // The corners are half of the area's 700 by 240 size each way, so they outline the
            // area around its centre.
            area.m_pLeftBottom = new Vector3(-350, -120);
            area.m_pRightTop = new Vector3(350, 120);
            Build.UI("TargetFish", game.transform, 0, 0, Screen.width, Screen.height);
            var locker = Build.UI("FishsLocker", game.transform);
            for (int i = 0; i < 3; i++)
            {
                var fish = Build.UI("Fish" + i, locker.transform, 0, 0, 140, 90);
                // The collider matches the fish's 140 by 90 rect, with a depth of 1.
                fish.Add<BoxCollider>().size = new Vector3(140, 90, 1);
                fish.Add<MoveObject>().m_pSpine = Spine("Spine", fish.transform, 0, 0, 140, 90);
                Spine("Spine2", fish.transform, 0, 0, 140, 90).gameObject.SetActive(false);
                // Fish2's Target sits 60 to the right of the fish, and the other two sit 60 to the
                // left.
                Build.Object("Target", fish.transform, i == 2 ? 60 : -60);
            }
            // The fish are templates, so the locker and everything under it starts inactive.
            locker.SetActive(false);

            var bubble = Build.Image("Talkbubble", ui.transform, -200, 190, 260, 140, "talkbubble");
            Build.Text("Number", bubble.transform, "", -60, 0, 100, 100);
            var icons = Build.UI("Fishs", bubble.transform, 60, 0);
            for (int i = 0; i < 3; i++) Build.Image("Fish" + i, icons.transform, 0, 0, 100, 70, "fish" + i);

            var collect = Build.Image("CollectUI", ui.transform, 0, -280, 1200, 140, "tray");
            var remove = Build.Image("Image", collect.transform, -530, 0, 100, 100, "remove");
            remove.gameObject.Add<Button>();
            var pos = Build.UI("Pos", collect.transform);
            // Ten tray places 80 apart: Pos0 at x -430 through Pos9 at x 290, all left of the
            // count at 400.
            for (int i = 0; i < 10; i++) Build.Object("Pos" + i, pos.transform, -430 + i * 80, 0);
            Build.UI("Locker", collect.transform);
            var number = Build.Text("NumberText", collect.transform, "0", 400, 0, 100, 100);
            // raycastTarget false stops the effect from catching taps over the count.
            Spine("Effect", number.transform, 0, 0, 100, 100).raycastTarget = false;
            var check = Spine("CheckBtn", collect.transform, 530, 0, 120, 100);
            check.gameObject.Add<Button>();

            var sound = Build.SoundManager(root, "right", "wrong", "reel", "touch_fish", "question");
            // The activity gets the two layers and the sound manager built above.
            activity.m_objActivity = game;
            activity.m_objUI = ui;
            activity.m_pSoundManager = sound;
            return root;
        }

        static SkeletonGraphic Spine(string name, Transform parent, float x, float y, float width, float height) =>
            Build.UI(name, parent, x, y, width, height).Add<SkeletonGraphic>();
    }
}
