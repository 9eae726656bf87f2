/*
 * Builds the A03_04 activity on one canvas. It sets the lever sprites, a food that moves along a
 * path, and a door that moves down carrying five levers. Each lever has four star images, left and
 * right FX, an EventTrigger and a scale tween. It also adds the two side number texts and the food
 * FX row. Every tween goes through Play, which sets a duration, turns off autoplay and autokill,
 * and sets the end value of a DOTweenAnimation to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>A03_04 (table): five levers with stars, each pulled toward the side showing its number, open the door to the food.</summary>
    public static class A03_04Prefab
    {
        [Prefab("Activities/A03_04")]
        static GameObject A03_04()
        {
            var activity = Build.Activity<A03_04_table.A03_04_table>("A03_04", 3, out Transform canvas);
            var root = activity.gameObject;
            activity.m_pSpriteOutLine = Build.Sprite("lever_outline", 120, 70);
            // Both lever sprites are 120 by 70, the same size as the lever images.
            activity.m_pSpriteNomal = Build.Sprite("lever", 120, 70);

            A03_01Prefab.Skeleton("Mathmon", canvas, -392, -362);
            var food = Build.UI("Food", canvas, -272, -270);
            for (int i = 0; i < 3; i++) Build.Image("Food_" + i, food.transform, 0, 0, 200, 200, "food_" + i);
            var path = food.Add<DOTweenPath>();
            // In local space, the food goes from its start at (-272, -270) up to (0, 150) and then
            // down to (272, -270), mirroring its start across the middle.
            path.wps.Add(new Vector3(0, 150));
            path.wps.Add(new Vector3(272, -270));
            path.isLocal = true;
            Play(path, 1);

            // The door comes down over the middle; its levers slide 145 pixels either way.
            var door = Build.Image("Door", canvas, 0, 600, 500, 520, "door");
            // The door starts at y 600, and its move tween takes 1.5 seconds.
            Play(door.gameObject.Add<DOTweenAnimation>(), 1.5f).animationType = DOTweenAnimationType.LocalMove;
            var levers = Build.UI("Lever", door.transform, 0, 0, 290, 420).transform;
            for (int i = 0; i < 5; i++)
            {
                // The levers are 80 apart, at y 160, 80, 0, -80 and -160, and each starts with the
                // outline sprite.
                var lever = Build.Image("Lever_" + i, levers, 0, 160 - i * 80, 120, 70, "lever_outline").gameObject;
                // The four star images lie on top of each other at the lever's centre, named
                // Star_1 to Star_4.
                for (int n = 1; n <= 4; n++) Build.Image("Star_" + n, lever.transform, 0, 0, 60, 60, "star_" + n);
                var fx = Build.UI("FX", lever.transform).transform;
                Build.Image("Fx_left", fx, -100, 0, 80, 80, "fx_left");
                // The left and right FX sit 100 to either side of the lever.
                Build.Image("Fx_right", fx, 100, 0, 80, 80, "fx_right");
                lever.Add<EventTrigger>();
                Play(lever.Add<DOTweenAnimation>(), 0.5f).animationType = DOTweenAnimationType.Scale;
            }
            foreach (string side in new[] { "Left", "Right" })
            {
                // Text_Left is at x -420 and Text_Right is at x 420, and both start empty.
                var text = Build.Text("Text_" + side, canvas, "", side == "Left" ? -420 : 420, 100, 150, 150);
                Play(text.gameObject.Add<DOTweenAnimation>(), 0.5f).animationType = DOTweenAnimationType.Scale;
            }
            // raycastTarget false stops the FX image from catching taps.
            Build.Image("FxImage", canvas, 0, 0, 200, 200, "fx").raycastTarget = false;
            var row = Build.UI("Row", Build.UI("FxFood", canvas, 0, -200).transform).transform;
            // The row has three empty FX places, Fx_0 to Fx_2.
            for (int i = 0; i < 3; i++) Build.UI("Fx_" + i, row);

            var sound = Build.SoundManager(root, "throw", "door", "levers", "wrong", "correct", "open", "clear", "foot_1", "foot_2");
            return root;
        }

        /// <summary>A tween the script restarts itself: no autoplay, kept for the next round; a Scale grows to 1.</summary>
        static T Play<T>(T tween, float duration) where T : ABSAnimationComponent
        {
            tween.duration = duration;
            tween.autoPlay = false;
            tween.autoKill = false;
            // Only a DOTweenAnimation has endValueFloat. A DOTweenPath gets only the duration and
            // the two flags.
            if (tween is DOTweenAnimation a) a.endValueFloat = 1;
            return tween;
        }
    }
}
