/*
 * Builds the A02_04 activity: a tree with six stage images and an HP bar, plus the grid, drag
 * column and food reused from A02_03. Four shapes each get an Animator and a button that calls the
 * activity's CheckClickObject with that shape. The Tween helper gives each tween a duration and an
 * end value, with no autoplay.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>A02_04 (3D features 2): tap the shapes that roll; MathMon kicks each at the tree until it falls.</summary>
    public static class A02_04Prefab
    {
        [Prefab("Activities/A02_04")]
        static GameObject A02_04()
        {
            var activity = Build.Activity<A02_04_3Dfeatures2.A02_04_3Dfeatures2>("A02_04", 5, out Transform game);
            var root = activity.gameObject;

            // The tree: its stages from whole to felled (one shown by HP), shaken at each hit, and its HP bar.
            var tree = Build.UI("Tree", game, -520, 60, 240, 400);
            var stages = Build.UI("Image", tree.transform, 0, 0, 240, 400);
            // With Yoyo and loops 2, the scale goes up to 1.1 and back over two 0.15-second legs.
            Tween(stages, DOTweenAnimationType.Scale, 1.1f, 0.15f).loops = 2;
            // The stages are named "Image", then "Image (1)" to "Image (5)", and use sprites
            // tree_0 to tree_5.
            for (int i = 0; i < 6; i++) Build.Image(i == 0 ? "Image" : "Image (" + i + ")", stages.transform, 0, 0, 240, 400, "tree_" + i);
            // Child 5 is the last stage image, which fades to full alpha.
            Tween(stages.transform.GetChild(5).gameObject, DOTweenAnimationType.Fade, 1, 0.5f);
            var hp = Build.UI("HP", tree.transform, 0, 230, 200, 30);
            // The bar and its inside both fade to 0 over half a second.
            Tween(Build.Image("Bar", hp.transform, 0, 0, 200, 30, "hp_bar").gameObject, DOTweenAnimationType.Fade, 0, 0.5f);
            var inside = Build.Image("Inside", hp.transform, 0, 0, 190, 20, "hp_inside");
            Tween(inside.gameObject, DOTweenAnimationType.Fade, 0, 0.5f);

            A02_03Prefab.Grid(game);
            Build.Image("DragCol", game, -266, 65, 200, 200, "dragcol");
            // The food ends at (-520, 150), in the tree's column.
            A02_03Prefab.Food(game, -520, 150);
            var mathmon = Build.UI("Mathmon", game, -330, -150, 200, 200);
            mathmon.Add<SkeletonGraphic>();
            mathmon.Add<Animator>();
            Build.UI("Control", game, 0, 0, Screen.width, Screen.height);
            var list = Build.UI("ObjectList", game);
            foreach (string name in new[] { "Sphere_1", "CylinderSide_1", "CylinderStand_1", "Cube_1" })
            {
                GameObject shape = A02_03Prefab.Shape(name, list.transform);
                shape.Add<Animator>();
                var button = shape.Add<Button>();
                // A persistent listener calls CheckClickObject on the activity, with the clicked
                // shape as its argument.
                button.onClick.AddPersistentListener(activity, "CheckClickObject", shape);
            }
            var black = Build.Image("Black", game, 0, 0, Screen.width, Screen.height, "black");
            // The overlay is half-transparent black and starts inactive.
            black.color = new Color(0, 0, 0, 0.5f);
            black.gameObject.SetActive(false);

            var sound = Build.SoundManager(root, "cardleave", "buttonclick1", "kick", "touchwrong", "touchcorrect", "wrong", "right",
                "stop", "slide", "eat", "pop", "footstep_1", "footstep_2");
            return root;
        }

        static DOTweenAnimation Tween(GameObject go, DOTweenAnimationType type, float end, float duration)
        {
            var tween = go.Add<DOTweenAnimation>();
            tween.animationType = type;
            tween.endValueFloat = end;
            tween.duration = duration;
            // Yoyo only makes a difference on tweens whose loops are set above 1, as on the
            // stages.
            tween.loopType = LoopType.Yoyo;
            tween.autoPlay = false;
            return tween;
        }
    }
}
