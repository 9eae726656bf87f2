/*
 * Runs the image splash. When it reports completion, the scene waits one second, fades out and
 * loads the next scene with Unity's SceneManager.
 */
using Com.ValvaNex.Kidmath.Splash;
using Com.ValvaNex.Kidmath.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Com.ValvaNex.Kidmath.SceneController
{
    public class SceneSplash : MonoBehaviour
    {
        [SerializeField] private string nextScene;

        [SerializeField] private ImageSplash imageSplash;
        [SerializeField] private VideoSplash videoSplash;

        /// <summary>
        /// The callback is set in Awake so it is in place before Start runs the splash.
        /// </summary>
        private void Awake()
        {
            imageSplash.onFinished = () =>
            {
                StartCoroutine(FinishProcess());
            };
        }

        private void Start()
        {
            imageSplash.Excute();
        }

        private IEnumerator FinishProcess()
        {
            yield return new WaitForSeconds(1f);

            UISceneTransition.instance.TransitionIn();
            yield return new WaitForSeconds(UISceneTransition.instance.inDuration);

            SceneManager.LoadScene(nextScene);
        }
    }

}
