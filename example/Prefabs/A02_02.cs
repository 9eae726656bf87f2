using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Example
{
    /// <summary>A02_02 (3D parts): a shape is shown through a shrinking window; tap the card of that shape.</summary>
    public static class A02_02Prefab
    {
        /// <summary>The shapes in the quiz's order (child order of Quiz and of QuizBoard).</summary>
        static readonly string[] Shapes = { "Cube", "Cylinder", "Sphere", "TriangularPole", "Triangular" };

        [Prefab("Activities/A02_02")]
        static GameObject A02_02()
        {
            var activity = Build.Activity<A02_02_3Dparts.A02_02_3Dparts>("A02_02", 5, out Transform game);
            var root = activity.gameObject;

            A02_01Prefab.Spine("MathMon", game, -1282, -345, 200, 200);
            Build.Image("Black", game, 0, 0, Screen.width, Screen.height, "black");
            var quiz = Build.UI("Quiz", game, 0, 80, 400, 300);
            var board = Build.UI("QuizBoard", game, 0, -230, 240, 240);
            foreach (string shape in Shapes)
            {
                var figure = A02_01Prefab.Spine(shape, quiz.transform, 0, 0, 400, 300);
                for (int i = 0; i < 2; i++) Build.Image("Window" + i, figure.transform, -80 + i * 160, 0, 120, 120, "window");
                var card = A02_01Prefab.Spine(shape, board.transform, 0, 0, 240, 240);
                Build.Image("Image", card.transform, 0, 0, 240, 240, "dim").gameObject.SetActive(false);
            }
            A02_01Prefab.Spine("FX_Light", game, 0, 80, 300, 300).animationLengths.Add(new AnimationLength("animation", 1));
            A02_01Prefab.Spine("FX_Answer", game, 0, 80, 300, 300).animationLengths.Add(new AnimationLength("animation", 1));

            // The three places the cards are dealt to slide up from below the screen.
            var deal = Build.UI("QuizBoardPos", game, 0, -600, 1000, 240);
            var slide = deal.Add<DOTweenAnimation>();
            slide.animationType = DOTweenAnimationType.LocalMove;
            slide.endValueV3 = new Vector3(0, -230, 0);
            slide.duration = 0.5f;
            slide.autoPlay = false;
            slide.autoKill = false;
            for (int i = 0; i < 3; i++) Build.Button("Pos" + (i + 1), deal.transform, null, null, -350 + i * 350, 0, 240, 240);

            var sound = Build.SoundManager(root, "start", "open", "right", "wrong", "answer");
            return root;
        }
    }
}
