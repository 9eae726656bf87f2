/*
 * Builds the A03_01 activity in two full-screen phases under one canvas. Phase 1 is a road of two
 * pieces with three lanes, along with hidden lane buttons and talk bubbles at the lanes' heights.
 * Phase 2 is a sorting area of three columns and seven spawn places. Drop, Finish and Skeleton are
 * internal, and the A03_02 prefab builds its columns, its fade and sound manager, and its Spines
 * through them. The shape sprites are assigned to the activity first, from the colors table.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>A03_01 (color): MathMon picks up shapes on a three-lane road, then sorts them by colour.</summary>
    public static class A03_01Prefab
    {
        /// <summary>
        /// colors is listed in the order Shapes takes it.
        /// </summary>
        static readonly string[] colors = { "blue", "red", "yellow", "gray" };
        /// <summary>
        /// The y positions of the three lanes, from top to bottom. The items, outline buttons and
        /// bubbles are all placed from these values.
        /// </summary>
        static readonly float[] lanes = { 80, -60, -200 };

        [Prefab("Activities/A03_01")]
        static GameObject A03_01()
        {
            var activity = Build.Activity<A03_01_color.A03_01_color>("A03_01", 3, out Transform canvas);
            var root = activity.gameObject;
            activity.m_pSpCube = Shapes("cube", 4);
            activity.m_pSpCylinder = Shapes("cylinder", 4);
            activity.m_pSpSphere = Shapes("sphere", 4);
            activity.m_pSpCube_OutLine = Shapes("cube_outline", 3);
            activity.m_pSpCylinder_OutLine = Shapes("cylinder_outline", 3);
            // The outlines take only three colours, so they have no gray sprite.
            activity.m_pSpSphere_OutLine = Shapes("sphere_outline", 3);

            // Phase 1: each road piece holds the three lanes, whose Items reach the character's column at road x -950.
            var phase1 = Build.UI("Phase_1", canvas, 0, 0, Screen.width, Screen.height).transform;
            var road = Build.UI("Road", phase1).transform;
            for (int r = 0; r < 2; r++)
            {
                // The second road piece starts 2055 to the right of the first.
                var piece = Build.UI("Road_" + r, road, r * 2055).transform;
                for (int i = 0; i < 3; i++) Build.Image("Item", Build.UI("Lane_" + i, piece, 550, lanes[i]).transform);
            }
            // MathMon starts on the middle lane.
            Skeleton("MathMon", phase1, -400, lanes[1]);
            var outlines = Build.UI("RoadOutLine", phase1).transform;
            var bubbles = Build.UI("TalkBubble", phase1).transform;
            for (int i = 0; i < 3; i++)
            {
                Build.Button("Road_" + i, outlines, null, null, 250, lanes[i], 700, 120).gameObject.SetActive(false);
                // Each bubble sits 100 above its lane, and its Need image is a child of the
                // bubble.
                Build.Image("Need", Build.Image("Bubble_" + i, bubbles, -250, lanes[i] + 100, 160, 120, "bubble").transform);
            }
            Build.UI("Fx", phase1);

            // Phase 2: the collected shapes spawn on a row below the three colour columns.
            var phase2 = Build.UI("Phase_2", canvas, 0, 0, Screen.width, Screen.height).transform;
            Skeleton("MathMon", phase2, -410, -333);
            var load = Build.UI("LoadObject", phase2, 0, 0, 100, 100);
            Build.Image("OutLine", load.transform);
            Build.Image("Base", load.transform);
            Drop(phase2, 3);
            Build.UI("Controal", phase2);
            var spawn = Build.UI("SpawnPos", phase2, 0, -230).transform;
            // Seven places 150 apart, from x -450 to 450, at y -230.
            for (int i = 0; i < 7; i++) Build.Object("Pos_" + i, spawn, -450 + i * 150);

            return Finish(root, canvas, "run", "bubble", "click", "jump", "wrong", "get", "fall", "pick", "unused", "correct", "clear");
        }

        /// <summary>
        /// Takes the first count colours in table order: 4 gives blue, red, yellow and gray, and 3
        /// drops gray. For example, "cube" with 3 gives cube_blue, cube_red and cube_yellow.
        /// </summary>
        static Sprite[] Shapes(string shape, int count) => colors.Take(count).Select(c => Build.Sprite(shape + "_" + c)).ToArray();

        /// <summary>Drop/col_N: a sorting column (alpha 0 until a drag lights it) with three slots.</summary>
        internal static void Drop(Transform phase2, int columns)
        {
            var drop = Build.UI("Drop", phase2).transform;
            for (int c = 0; c < columns; c++)
            {
                // Columns are 250 apart from x -50, so three columns land at -50, 200 and 450.
                var col = Build.Image("col_" + c, drop, -50 + c * 250, 80, 220, 360);
                col.color = Utillity.offColor;
                // Slot y values are 100, 0 and -100, top to bottom.
                for (int s = 0; s < 3; s++) Build.Object("Slot_" + s, col.transform, 0, 100 - s * 100);
            }
        }

        /// <summary>The phase change's black "Fade" (hidden) and the SoundManager with its clips.</summary>
        internal static GameObject Finish(GameObject root, Transform canvas, params string[] clips)
        {
            var fade = Build.Image("Fade", canvas, 0, 0, Screen.width, Screen.height);
            fade.color = Color.black;
            // The fade is built inactive.
            fade.gameObject.SetActive(false);
            Build.SoundManager(root, clips);
            // Returns root so that a prefab method can end with a single call.
            return root;
        }

        internal static SkeletonGraphic Skeleton(string name, Transform parent, float x, float y) =>
            Build.UI(name, parent, x, y, 200, 200).Add<SkeletonGraphic>();
    }
}
