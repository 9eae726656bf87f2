/*
 * Builds the A02_03 activity and provides three helpers that the A02_04 prefab also uses: Grid
 * lays out the nine shape places, Food makes the falling food, and Shape makes a draggable shape
 * that grows in. The main method adds a pulsing drop column, the drop object, Mathmon with an
 * Animator, and six shapes under ObjectList.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Example
{
    /// <summary>A02_03 (3D features 1): stack the standing blocks in the drop area up to the food.</summary>
    public static class A02_03Prefab
    {
        [Prefab("Activities/A02_03")]
        static GameObject A02_03()
        {
            var activity = Build.Activity<A02_03_3Dfeatures1.A02_03_3Dfeatures1>("A02_03", 5, out Transform game);
            var root = activity.gameObject;

            Grid(game);
            var dragCol = Build.Image("DragCol", game, -250, 0, 300, 600, "dragcol");
            var pulse = dragCol.gameObject.Add<DOTweenAnimation>();
            pulse.animationType = DOTweenAnimationType.Fade;
            pulse.endValueFloat = 0.3f;
            pulse.duration = 0.5f;
            // loops -1 repeats the fade without end, and Yoyo makes it swing between full alpha
            // and 0.3.
            pulse.loops = -1;
            pulse.loopType = LoopType.Yoyo;
            pulse.autoPlay = false;
            Build.UI("DropObject", game, -250, -280, 120, 40);
            Food(game, -250, 200);
            var mathmon = Build.UI("Mathmon", game, -500, -200, 200, 200);
            mathmon.Add<SkeletonGraphic>();
            mathmon.Add<Animator>();
            Build.UI("Control", game, 0, 0, Screen.width, Screen.height);

            var list = Build.UI("ObjectList", game);
            // Each name is also the shape's sprite name, and its number after the underscore sets
            // the shape's height in Shape.
            foreach (string name in new[] { "Cube_2", "Cube_1", "CylinderStand_2", "CylinderStand_1", "CylinderSide_1", "Sphere_1" })
                Shape(name, list.transform);

            var sound = Build.SoundManager(root, "footstep_1", "footstep_2", "stop", "jump", "unused", "drop", "pick", "back", "eat");
            return root;
        }

        /// <summary>ObjectPos: the nine places of the 3 x 3 grid of shapes, row by row.</summary>
        internal static void Grid(Transform game)
        {
            var grid = Build.UI("ObjectPos", game);
            // The column is i % 3 and the row is i / 3, giving x 150, 330, 510 and y 180, 20,
            // -140. For example, Pos5 is column 2, row 1, at (510, 20).
            for (int i = 0; i < 9; i++) Build.Object("Pos" + i, grid.transform, 150 + i % 3 * 180, 180 - i / 3 * 160);
        }

        /// <summary>Image_Beaf: the food, which comes down along its path when a round starts.</summary>
        internal static void Food(Transform game, float x, float y)
        {
            // The food starts at y 450, above its end point.
            var path = Build.Image("Image_Beaf", game, x, 450, 120, 100, "beaf").gameObject.Add<DOTweenPath>();
            // The single waypoint is the food's end point, so the path moves it from y 450 down to
            // y.
            path.wps.Add(new Vector3(x, y, 0));
            path.isLocal = true;
            path.autoPlay = false;
            path.autoKill = false;
        }

        /// <summary>A shape (Kind_Height) that grows in when placed and can be dragged.</summary>
        internal static GameObject Shape(string name, Transform parent)
        {
            // The height is 73.5 times the number after the underscore, so Cube_2 is 147 high and
            // Sphere_1 is 73.5. A name with no underscore, or with no number after it, makes this
            // line throw.
            var shape = Build.Image(name, parent, 0, 0, 120, 73.5f * int.Parse(name.Split('_')[1]), name).gameObject;
            shape.Add<DragObject>();
            var grow = shape.Add<DOTweenAnimation>();
            grow.animationType = DOTweenAnimationType.Scale;
            grow.endValueFloat = 1;
            grow.duration = 0.3f;
            grow.autoPlay = false;
            return shape;
        }
    }
}
