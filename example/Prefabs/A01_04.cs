using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>A01_04 (more or less): throw one ball more or one fewer than the bubble shows and answer.</summary>
    public static class A01_04Prefab
    {
        [Prefab("Activities/A01_04")]
        static GameObject A01_04()
        {
            var root = Build.Activity<A01_04_moreorless.A01_04_moreorless>("A01_04", 8, out Transform canvas).gameObject;

            Spine("ballmachine", canvas, -480, -100, 220, 260);
            Build.Image("ballmachine_Event", canvas, -480, -100, 220, 260).gameObject.Add<EventTrigger>();
            var monster = Spine("dolphin_mon", canvas, -100, 20, 260, 300);
            var sub = Build.Image("SubBall", monster.transform, 0, -110, 100, 80, "sub_ball");
            sub.gameObject.Add<Button>();
            // The two dolphins' "wrong" animations differ in length, as their art would.
            monster.animationLengths.Add(new AnimationLength("wrong", 2));
            Spine("dolphin_Right", canvas, 310, -20, 260, 300).animationLengths.Add(new AnimationLength("wrong", 1));
            var bubble = Build.Image("Bubble", canvas, 310, 220, 380, 120, "bubble");
            for (int i = 0; i < 5; i++) Spine("Circle" + (i + 1), bubble.transform, -140 + i * 70, 0, 60, 60);
            // Each thrown ball lands at its BallControl place; an answer flies it to its BallControlEnd place.
            var balls = Build.UI("BallControl", canvas);
            var ends = Build.UI("BallControlEnd", canvas);
            for (int i = 0; i < 5; i++)
            {
                var ball = Spine("Ball" + (i + 1), balls.transform, -320 + i * 70, -220, 60, 60).gameObject;
                ball.Add<Animator>();
                ball.Add<Parabola>();
                Build.Object("End" + (i + 1), ends.transform, 230 + i * 40, -120);
            }
            var answer = Spine("btn_answer", canvas, 540, -280, 160, 100);
            answer.gameObject.Add<Button>();

            var sound = Build.SoundManager(root, "machine", "throw", "wrong", "correct", "ball_fly", "ball_remove", "ball_pop", "bubble");
            return root;
        }

        static SkeletonGraphic Spine(string name, Transform parent, float x, float y, float width, float height) =>
            Build.UI(name, parent, x, y, width, height).Add<SkeletonGraphic>();
    }
}
