/*
 * Builds the A02_01 activity from the Figures table. Every figure gets a Spine in each of the
 * first three containers, plus one set of piece images in each of the last three. Only the Base
 * figures and the AniPos sets stay visible. The Silhouette and Ani figures, the SilhouettePos sets
 * and the whole BasePos container start inactive. Each piece image is placed either at a Slots
 * position or, under BasePos, in a row along the item box.
 */
using Spine.Unity;
using UnityEngine;

namespace Example
{
    /// <summary>A02_01 (3D shapes): build each figure by dragging its shape pieces onto its silhouette.</summary>
    public static class A02_01Prefab
    {
        /// <summary>The figures in quiz order, each with the pieces it is built from (same-named slots).</summary>
        static readonly (string figure, string[] pieces)[] Figures =
        {
            ("Car", new[] { "Cuboid", "Cylinder_Wheel_1", "Cylinder_Wheel_2" }),
            ("Human", new[] { "Sphere", "Cuboid", "Cylinder" }),
            ("Missile", new[] { "Cone", "Cylinder", "Cuboid" }),
            ("Rocket", new[] { "Cone", "Cylinder", "Pyramid" }),
            ("Dog", new[] { "Sphere", "Cuboid", "Cylinder" }),
            ("Hours", new[] { "Cylinder", "Cuboid", "Cone" }),
            ("Train", new[] { "Cuboid_Car_1", "Cuboid_Car_2", "Cylinder" }),
        };
        /// <summary>Where each figure's pieces go (top, bottom left, bottom right), and where they wait in the item box.</summary>
        static readonly Vector2[] Slots = { new Vector2(0, 120), new Vector2(-200, -40), new Vector2(200, -40) };

        [Prefab("Activities/A02_01")]
        static GameObject A02_01()
        {
            var activity = Build.Activity<A02_01_3Dshape.A02_01_3Dshape>("A02_01", 7, out Transform game);
            var root = activity.gameObject;

            var containers = new Transform[6];
            string[] names = { "Base", "Silhouette", "Ani", "AniPos", "SilhouettePos", "BasePos" };
            // containers follows the order of names, so index 0 is Base, 1 Silhouette, 2 Ani, 3
            // AniPos, 4 SilhouettePos and 5 BasePos. The loop below relies on these indices.
            for (int i = 0; i < names.Length; i++) containers[i] = Build.UI(names[i], game, 0, 0, Screen.width, Screen.height).transform;
            Build.Image("ItemBox", game, 0, -260, 1000, 140, "itembox").raycastTarget = false;
            Build.UI("Controal", game, 0, 0, Screen.width, Screen.height);
            Spine("MathMon", game, 1200, -319, 200, 200);

            foreach (var (figure, pieces) in Figures)
            {
                Spine(figure, containers[0], 0, 40, 600, 400);
                // The same figure name is reused in each container.
                Spine(figure, containers[1], 0, 40, 600, 400).gameObject.SetActive(false);
                Spine(figure, containers[2], 0, 40, 600, 400).gameObject.SetActive(false);
                // c runs over AniPos, SilhouettePos and BasePos, and each of them gets its own set
                // named after the figure.
                for (int c = 3; c < 6; c++)
                {
                    var set = Build.UI(figure, containers[c], 0, 0, Screen.width, Screen.height);
                    for (int k = 0; k < pieces.Length; k++)
                    {
                        // BasePos pieces lie in a row at x -300, 0 and 300, at y -260, which is
                        // the item box's height. The other containers use Slots[k], which has
                        // three entries, so any figure with more than three pieces would index
                        // past the end.
                        Vector2 at = c == 5 ? new Vector2(-300 + k * 300, -260) : Slots[k];
                        // The sprite name joins figure and piece, for example "Car_Cuboid".
                        Build.Image(pieces[k], set.transform, at.x, at.y, 100, 100, figure + "_" + pieces[k]).gameObject.Add<Canvas>();
                    }
                    // SilhouettePos sets are hidden one by one, while BasePos is hidden as a whole
                    // below.
                    if (c == 4) set.SetActive(false);
                }
            }
            containers[5].gameObject.SetActive(false);

            var sound = Build.SoundManager(root, "click", "back", "success", "train_car", "rocket_dog", "human", "missile", "clock", "pick");
            return root;
        }

        /// <summary>
        /// Internal because the A02_02 prefab builds its Spines through this helper.
        /// </summary>
        internal static SkeletonGraphic Spine(string name, Transform parent, float x, float y, float width, float height) =>
            Build.UI(name, parent, x, y, width, height).Add<SkeletonGraphic>();
    }
}
