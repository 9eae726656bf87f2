using System.Collections.Generic;
using A01_02_counting;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Counting = A01_02_counting.A01_02_counting;

namespace Example
{
    /// <summary>
    /// A01_02 (counting): after the intro, fish swim in above a row of ten numbered shells; the
    /// child taps the shell that counts them.
    /// </summary>
    public static class A01_02Prefab
    {
        [Prefab("Activities/A01_02")]
        static GameObject A01_02()
        {
            var activity = Build.Activity<Counting>("A01_02", 10, out Transform canvas);
            var root = activity.gameObject;

            // The intro fills the screen and has its own shark and fish, centred.
            activity.m_objIntro = Build.UI("Intro", canvas, 0, 0, Screen.width, Screen.height);
            Skeleton("Shark", activity.m_objIntro.transform, 0, 0);
            Fish(activity.m_objIntro.transform, 0);

            var play = Build.UI("Activity", canvas, 0, 0, Screen.width, Screen.height);
            activity.m_objactivity = play;
            activity.wall = Skeleton("Wall", play.transform, 0, 230);
            // In play the shark and the fish start left of centre, at -1300 and -900.
            activity.shark = Skeleton("Shark", play.transform, -1300, 0);
            activity.fishGroup = Fish(play.transform, -900);
            activity.numButtonGroup = Build.UI("NumButtonGroup", play.transform, 0, -260, Screen.width, 120).Add<NumButtonGroup>();
            activity.numButtonGroup.buttonList = new List<Button>();
            for (int i = 0; i < 10; i++)
            {
                // Shells are 120 apart from -540, so the row runs to 540 and is centred.
                Button shell = Build.Button("Shell" + (i + 1), activity.numButtonGroup.transform, null, null, -540 + i * 120, 0, 100, 100);
                shell.gameObject.Add<SkeletonAnimation>();
                // Sorting order 1 draws the shells above renderers left at 0.
                shell.gameObject.Add<MeshRenderer>().sortingOrder = 1;
                activity.numButtonGroup.buttonList.Add(shell);
            }

            // Each sound sits on its own child named after its clip.
            activity.sfxQuestion = Sound(root, "question");
            activity.sfxOpen = Sound(root, "shell_open");
            activity.sfxClose = Sound(root, "shell_close");
            activity.sfxCrash = Sound(root, "crash");
            activity.sfxLaugh = Sound(root, "laugh");
            return root;
        }

        static GameObject Skeleton(string name, Transform parent, float x, float y)
        {
            var go = Build.UI(name, parent, x, y, 300, 200);
            go.Add<SkeletonAnimation>();
            return go;
        }

        /// <summary>"Fish Group": ten fish skeletons laid out five to a row.</summary>
        static FishGroup Fish(Transform parent, float x)
        {
            // Five columns of 90-wide cells take 450 of the 500 width. The two rows of 80 fit in
            // 180.
            var group = Build.UI("Fish Group", parent, x, 40, 500, 180).Add<FishGroup>();
            group.gridLayoutGroup = group.gameObject.Add<GridLayoutGroup>();
            group.gridLayoutGroup.cellSize = new Vector2(90, 80);
            group.gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            group.gridLayoutGroup.constraintCount = 5;
            group.list = new List<GameObject>();
            for (int i = 0; i < 10; i++) group.list.Add(Skeleton("Fish" + (i + 1), group.transform, 0, 0));
            return group;
        }

        static AudioSource Sound(GameObject root, string clip)
        {
            var source = Build.Object(clip, root.transform).Add<AudioSource>();
            source.playOnAwake = false;
            source.clip = Build.Clip(clip);
            return source;
        }
    }
}
