using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>A03_03 (size): MathMon's balloon catches the birds column by column, then sorts them big and small.</summary>
    public static class A03_03Prefab
    {
        [Prefab("Activities/A03_03")]
        static GameObject A03_03()
        {
            var root = Build.Activity<A03_03_size.A03_03_size>("A03_03", 3, out Transform canvas).gameObject;

            // Phase 1: two scrolling backgrounds, the balloon, and the rising row of three columns.
            var phase1 = Build.UI("Phase_1", canvas, 0, 0, Screen.width, Screen.height).transform;
            Build.UI("Bg1", phase1, 0, 0, Screen.width, 1620);
            Build.UI("Bg2", phase1, 0, -1620, Screen.width, 1620);
            A03_01Prefab.Skeleton("Mathmon", Build.UI("Balloon", phase1, 0, 1000).transform, 0, 0);
            var row = Build.UI("Btn", phase1, 0, -700).transform;
            for (int i = 0; i < 3; i++)
            {
                var column = Build.Button("Btn_" + i, row, null, null, -300 + i * 300, 0, 240, 240).transform;
                A03_01Prefab.Skeleton("Bird", column, 0, 0);
                Build.Image("Poo", column, 0, 0, 100, 100, "poo");
            }
            Build.UI("FX", phase1);

            // Phase 2: the balloon tips the birds out onto a row below the big and small columns.
            var phase2 = Build.UI("Phase_2", canvas, 0, 0, Screen.width, Screen.height).transform;
            Build.Image("Balloon", phase2, -343, 790, 200, 200, "balloon");
            A03_01Prefab.Skeleton("MathMon", phase2, -423, 810);
            A03_01Prefab.Drop(phase2, 2);
            Build.UI("Control", phase2);
            var load = Build.UI("LoadObject", phase2, 0, 0, 150, 150);
            A03_01Prefab.Skeleton("Bird", load.transform, 0, 0).rectTransform.sizeDelta = new Vector2(150, 150);
            load.Add<DragObject>();
            var spin = load.Add<DOTweenAnimation>();
            spin.animationType = DOTweenAnimationType.LocalRotate;
            spin.optionalRotationMode = RotateMode.FastBeyond360;
            spin.duration = 1.5f;
            var spawn = Build.UI("SpawnPos", phase2, -343, -230).transform;
            for (int i = 0; i < 5; i++) Build.Object("Pos_" + i, spawn, 293 + i * 150);

            return A03_01Prefab.Finish(root, canvas, "get", "wrong", "pop", "pick", "put", "miss");
        }
    }
}
