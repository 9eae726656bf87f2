/*
 * Keeps a single fade overlay, created from the "SceneTransition" resource on first access and
 * kept across scene loads. TransitionIn fades the overlay image from transparent to opaque over
 * inDuration. TransitionOut fades it back over outDuration and then hides it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Com.ValvaNex.Kidmath.UI
{
    /// <summary>
    /// a객체의 씬과 b객체의 씬이 존재할 때, a를 제거한 다음에 b를 삽입해야 제대로 씬 전환이 가능함
    /// 해당 코드는 DonDestroy 객체가 a에 해당함, 해당 씬 객체가 b에 해당함
    /// </summary>
    public class UISceneTransition : MonoBehaviour
    {
        private static UISceneTransition _instance = null;
        /// <summary>
        /// On first access, instantiates the prefab loaded from Resources and caches it; the
        /// overlay image starts hidden.
        /// </summary>
        public static UISceneTransition instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Instantiate<UISceneTransition>(Resources.Load<UISceneTransition>("SceneTransition"));
                    _instance.name = typeof(UISceneTransition).Name + "(singleton)";
                    _instance.transform.position = Vector2.zero;

                    // 이 instance 는 scene 전환에 영향 끼치지 않을 때를 대비해서 Destory 시키지 않고 계속 살아있게 합니다.
                    DontDestroyOnLoad(_instance.gameObject);

                    _instance.image.gameObject.SetActive(false);
                }
                return _instance;
            }
        }


        [Header("GUI")]
        [SerializeField]
        Image image;
        public float inDuration;
        public float outDuration;

        /// <summary>
        /// Alpha rises linearly with elapsed frame time; with duration 0.5 and 0.25 seconds
        /// elapsed, alpha is 0.5. The loop can end before alpha reaches 1, so it is set to 1
        /// afterwards.
        /// </summary>
        IEnumerator TransitionInProcess(float duration)
        {
            image.gameObject.SetActive(true);
            // Color is a struct, so each change to this copy must be written back to image.color.
            Color color = image.color;

            float count = 0.0f;
            while(count <= duration)
            {
                color.a = count / duration;
                image.color = color;

                count += Time.deltaTime;
                yield return null;
            }

            color.a = 1.0f;
            image.color = color;
        }

        /// <summary>
        /// Counts down from duration to lower the alpha, then sets it to exactly 0 and deactivates
        /// the image.
        /// </summary>
        IEnumerator TransitionOutProcess(float duration)
        {
            image.gameObject.SetActive(true);
            Color color = image.color;

            float count = duration;
            while(0.0f <= count)
            {
                color.a = count / duration;
                image.color = color;

                count -= Time.deltaTime;
                yield return null;
            }

            color.a = 0.0f;
            image.color = color;
            image.gameObject.SetActive(false);
        }

        public void TransitionIn()
        {
            StartCoroutine(TransitionInProcess(inDuration));
        }

        public void TransitionOut()
        {
            StartCoroutine(TransitionOutProcess(outDuration));
        }
    }
}
