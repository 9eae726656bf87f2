/*
 * Builds the game's first two scenes and the scene-transition prefab in code. Init makes a camera,
 * a SceneDetector and a SceneInit whose nextScene is "Splash". Splash shows a logo through
 * ImageSplash, and its SceneSplash names "Title" as the next scene. The nextScene strings chain
 * the scenes in order, so renaming a scene means changing its attribute and the string that points
 * to it.
 */
using Com.ValvaNex.Kidmath.Main;
using Com.ValvaNex.Kidmath.SceneController;
using Com.ValvaNex.Kidmath.Splash;
using Com.ValvaNex.Kidmath.UI;
using UnityEngine;

namespace Example
{
    /// <summary>The scenes the game starts with, and the scene transition's prefab.</summary>
    public static class StartScenes
    {
        [Scene("Init")]
        static void Init()
        {
            Build.Camera();
            // Kept across scenes, so pause and resume are seen in every scene.
            Build.Object("SceneDetector").Add<SceneDetector>();
            // The helper object is built before SceneInit so that its transform can be passed in
            // as dotweenInitHelper.
            var helper = Build.Object("DOTweenInitHelper");
            Build.Object("SceneInit").Add<SceneInit>()
                .Set("nextScene", "Splash")
                .Set("dotweenInitHelper", helper.transform);
        }

        [Scene("Splash")]
        static void Splash()
        {
            Build.Camera();
            var logo = Build.Object("Logo").Add<SpriteRenderer>();
            logo.sprite = Build.Sprite("logo", 400, 200);
            var imageSplash = logo.gameObject.Add<ImageSplash>().Set("image", logo);
            Build.Object("SceneSplash").Add<SceneSplash>()
                .Set("nextScene", "Title")
                .Set("imageSplash", imageSplash);
        }

        [Prefab("SceneTransition")]
        static UISceneTransition SceneTransition()
        {
            Canvas canvas = Build.Canvas("SceneTransition", 100);
            // The cover takes Screen.width and Screen.height as they are when the prefab is built.
            var image = Build.Image("Cover", canvas.transform, 0, 0, Screen.width, Screen.height);
            image.color = Color.black;
            return canvas.gameObject.Add<UISceneTransition>()
                .Set("image", image)
                .Set("inDuration", 0.5f)
                .Set("outDuration", 0.5f);
        }
    }
}
