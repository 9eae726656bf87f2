/*
 * Builds the A03_02 activity in the A03_01 layout. Phase 1 has Spine templates for all four shape
 * names, with fire last, under objLoad, and a 3 by 3 grid of spawn spots. Phase 2 has draggable
 * templates for only the first three shapes, three sorting columns from A03_01Prefab.Drop, and
 * seven spawn places. The fade and sound manager come from A03_01Prefab.Finish.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>A03_02 (shape): MathMon collects the real shapes among fire decoys, then sorts them into columns.</summary>
    public static class A03_02Prefab
    {
        /// <summary>
        /// The order matters. Phase 1 builds all four entries, and phase 2 uses only indices 0 to
        /// 2, which leaves out fire.
        /// </summary>
        static readonly string[] shapes = { "donut", "jelly", "star", "fire" };

        [Prefab("Activities/A03_02")]
        static GameObject A03_02()
        {
            var root = Build.Activity<A03_02_shape.A03_02_shape>("A03_02", 3, out Transform canvas).gameObject;

            // Phase 1: three spawn slots of three spots each; the templates follow the shape enum, fire last.
            var phase1 = Build.UI("Phase_1", canvas, 0, 0, Screen.width, Screen.height).transform;
            A03_01Prefab.Skeleton("MathMon", phase1, -400, -295);
            Build.UI("Items", Build.UI("Box_fBone", phase1, -500, 250).transform);
            Build.UI("Control", phase1);
            var load1 = Build.UI("objLoad", phase1).transform;
            foreach (string shape in shapes)
            {
                var item = A03_01Prefab.Skeleton(shape, load1, 0, 0);
                item.rectTransform.sizeDelta = new Vector2(120, 120);
                item.startingAnimation = "button";
                // Each template starts by looping its "button" animation.
                item.startingLoop = true;
                item.gameObject.Add<Button>();
                Build.Image("Base", item.transform, 0, 0, 120, 120, shape);
                // OutLine is added after Base, so it draws on top of it.
                Build.Image("OutLine", item.transform, 0, 0, 120, 120, shape + "_outline");
            }
            var spawn1 = Build.UI("SpawnPos", phase1).transform;
            for (int i = 0; i < 3; i++)
            {
                // Slots sit at x -50, 200 and 450, the same x values as the three phase 2 columns
                // that A03_01Prefab.Drop builds.
                var slot = Build.Object("Slot_" + i, spawn1, -50 + i * 250);
                // Spot y values are 150, 30 and -90, from top to bottom.
                for (int j = 0; j < 3; j++) Build.Object("Spot_" + j, slot.transform, 0, 150 - j * 120);
            }

            // Phase 2: the collected shapes spawn on a row below the three shape columns.
            var phase2 = Build.UI("Phase_2", canvas, 0, 0, Screen.width, Screen.height).transform;
            A03_01Prefab.Skeleton("MathMon", phase2, -412, -333);
            Build.Object("Fire", phase2, -550, -250).Add<Animator>();
            A03_01Prefab.Drop(phase2, 3);
            Build.UI("Control", phase2);
            var load2 = Build.UI("objLoad", phase2).transform;
            for (int i = 0; i < 3; i++)
            {
                var item = Build.UI(shapes[i], load2, 0, 0, 120, 120);
                Build.Image("OutLine", item.transform, 0, 0, 120, 120, shapes[i] + "_outline");
                // Base is added after OutLine here, the reverse of phase 1, so Base draws on top.
                Build.Image("Base", item.transform, 0, 0, 120, 120, shapes[i]);
                item.Add<DragObject>();
            }
            var spawn2 = Build.UI("SpawnPos", phase2, 0, -230).transform;
            // Seven places 150 apart, from x -450 to 450, at y -230.
            for (int i = 0; i < 7; i++) Build.Object("Pos_" + i, spawn2, -450 + i * 150);

            return A03_01Prefab.Finish(root, canvas, "run", "appear", "miss", "get", "shake", "kick", "pick", "put", "wrong");
        }
    }
}
