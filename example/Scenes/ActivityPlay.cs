/*
 * Builds the activity-play screen in code: a camera, a canvas carrying the SceneActivityPlay
 * controller, and every part that controller reads, each handed over by name through one chain of
 * Set calls. The complete popup and the point effect are passed to Build.Prefab as builder methods
 * rather than built in place, and the small helpers below make the audio sources and one-shot
 * particle systems those parts need. A separate prefab method builds the sample activity: a root
 * with a quiz count and one button wired to its OnCorrect.
 */
using Com.ValvaNex.Kidmath.Activity.SampleActivity;
using Com.ValvaNex.Kidmath.Messaging;
using Com.ValvaNex.Kidmath.SceneController;
using Com.ValvaNex.Kidmath.UI;
using Com.ValvaNex.MSUI;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The activity player, its complete popup and point effect, and the sample activity.</summary>
    public static class ActivityPlayScene
    {
        /// <summary>`ActivityPlay ID` opens the activity ID, as the level picker's Intent would.</summary>
        [Scene("ActivityPlay")]
        static void ActivityPlay(Host host)
        {
            // The command-line ID is stored only when Intent has no activityID yet, so a value
            // already placed there by the level picker wins over the argument.
            if (host.args.Length > 0 && Intent.GetValue("activityID") == null) Intent.SetValue("activityID", host.args[0]);
            Build.Camera();
            Canvas canvas = Build.Canvas("Canvas", 10);
            var scene = canvas.gameObject.Add<SceneActivityPlay>();

            // One fixed row of 50-wide cells spaced by 10: ten marks take 10*50 + 9*10 = 590,
            // which fits the group's 600 width; the single toggle built here is the template the
            // quiz group is given as originToggle.
            var group = Build.UI("CorrectQuizGroup", canvas.transform, 0, 320, 600, 60);
            var grid = group.Add<GridLayoutGroup>();
            grid.cellSize = new Vector2(50, 50);
            grid.spacing = new Vector2(10, 0);
            grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            grid.constraintCount = 1;
            var toggle = Build.Image("Toggle", group.transform, 0, 0, 50, 50).gameObject.Add<Toggle>();

            // The transition panel, its filled image and its Spine runner are screen-sized so the
            // wipe covers the whole view.
            var transition = Build.UI("ActivityTransition", canvas.transform, 0, 0, Screen.width, Screen.height);
            var filled = Build.Image("Filled", transition.transform, 0, 0, Screen.width, Screen.height);
            var runner = Build.Object("Runner", transition.transform).Add<SkeletonAnimation>();

            var close = Build.MSButton("CloseButton", canvas.transform, null, null, -580, 300, 80, 80);
            var effectParent = Build.UI("GettingPointEffects", canvas.transform, 0, 0, Screen.width, Screen.height);
            var popupPivot = Build.UI("PopupPivot", canvas.transform, 0, 0, Screen.width, Screen.height);

            // Each Set names a member of the controller and returns it, so the chain fills all of
            // them before the builder returns; the string keys must match those member names
            // exactly, including gettingPointEffectParnet.
            scene.Set("sceneTransitionDuration", 0.5f)
                .Set("canvas", canvas)
                .Set("popupPivot", popupPivot.transform)
                .Set("correctQuizGroup", group.Add<UICorrectQuizGroup>().Set("originToggle", toggle))
                .Set("completePopup", Build.Prefab(CompletePopup))
                .Set("gettingPointEffectParnet", effectParent.transform)
                .Set("gettingPointEffectOrigin", Build.Prefab(GettingPointEffect))
                .Set("activityTransition", transition.Add<UIActivityTransition>().Set("filledImage", filled).Set("anim", runner))
                .Set("closeButton", close)
                .Set("levelAMusic", Sound(canvas, "LevelAMusic", "level_a_music"))
                .Set("levelBMusic", Sound(canvas, "LevelBMusic", "level_b_music"))
                .Set("sfxGetPoint", Sound(canvas, "SfxGetPoint", "get_point"))
                .Set("sfxQuizTransition", Sound(canvas, "SfxQuizTransition", "quiz_transition"));
        }

        /// <summary>
        /// playOnAwake is off so each clip sounds only when the controller plays it, not as soon as
        /// the scene is built.
        /// </summary>
        static AudioSource Sound(Canvas canvas, string name, string clip)
        {
            var source = Build.Object(name, canvas.transform).Add<AudioSource>();
            source.playOnAwake = false;
            source.clip = Build.Clip(clip);
            return source;
        }

        static UIActivityCompletePopup CompletePopup()
        {
            var root = Build.UI("CompletePopup", null, 0, 0, Screen.width, Screen.height);
            // The body shows by scaling in; the ten stars are laid out from x = -270 in steps of
            // 60, so star 1 sits at -270 and star 10 at 270.
            var body = Build.Image("Body", root.transform, 0, 0, 700, 500).gameObject.Add<MSPopup>()
                .Set("canShow", true)
                .Set("showValueTypeFlag", MSComponent.ValueTypeFlag.SCALE);
            var popup = root.Add<UIActivityCompletePopup>();
            var stars = new GameObject[10];
            for (int i = 0; i < stars.Length; i++)
                stars[i] = Build.Image("Star (" + (i + 1) + ")", body.transform, -270 + i * 60, 60, 50, 50, "star").gameObject;
            var twinkle = Build.Image("Twinkle", body.transform, 0, 160, 80, 80, "twinkle");
            // Both buttons call the same OnSubmit, told apart by their argument: 0 for retry and 1
            // for complete.
            return popup.Set("body", body)
                .Set("totalPointText", Build.Text("TotalPoint", body.transform, "0", 0, 160))
                .Set("totalPointTwinkleImage", twinkle.transform)
                .Set("activityPointImageList", stars)
                .Set("pointSpeed", 0.3f)
                .Set("particle", Particle(root))
                .Set("retryButton", Build.MSButton("RetryButton", body.transform, popup, "OnSubmit", -120, -160, argument: 0))
                .Set("completeButton", Build.MSButton("CompleteButton", body.transform, popup, "OnSubmit", 120, -160, argument: 1));
        }

        static UIGettingPointEffect GettingPointEffect()
        {
            var effect = Build.Image("GettingPointEffect", null, 0, 0, 80, 80, "point");
            return effect.gameObject.Add<UIGettingPointEffect>()
                .Set("inEase", Ease.OutBack)
                .Set("outEase", Ease.InOutSine)
                .Set("particle", Particle(effect.gameObject));
        }

        static ParticleSystem Particle(GameObject parent)
        {
            var particle = Build.Object("Particle", parent.transform).Add<ParticleSystem>();
            // Looping is turned off so the burst plays once each time it is started.
            particle.loop = false;
            return particle;
        }

        [Prefab("Activities/SampleActivity")]
        static GameObject SampleActivity()
        {
            var root = Build.Object("SampleActivity");
            var activity = root.Add<SampleActivity>();
            activity.quizCount = 3;
            Canvas canvas = Build.Canvas("Activity Canvas");
            // SetParent with false keeps the canvas's local position and scale under the root
            // instead of preserving its world placement.
            canvas.transform.SetParent(root.transform, false);
            activity.Set("correctButton", Build.Button("CorrectButton", canvas.transform, activity, "OnCorrect", 0, -100, 300, 120));
            return root;
        }
    }
}
