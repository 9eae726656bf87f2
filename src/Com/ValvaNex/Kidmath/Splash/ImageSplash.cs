/*
 * Fades a sprite from transparent to opaque and then reports through onFinished. Awake hides the
 * image, and Excute starts the coroutine. The coroutine waits half a second, raises alpha by the
 * frame time until it reaches 1 (about one second), holds for another half second and then invokes
 * the callback.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Com.ValvaNex.Kidmath.Splash
{
    public class ImageSplash : MonoBehaviour
    {
        public Action onFinished;

        [SerializeField]
        private SpriteRenderer image;

        private void Awake()
        {
            Color color = image.color;
            color.a = 0;
            image.color = color;
        }

        private IEnumerator IExcute()
        {
            yield return new WaitForSeconds(0.5f);
            
            Color color = image.color;
            color.a = 0;
            while (color.a < 1)
            {
                yield return null;
                color.a += Time.deltaTime;
                image.color = color;
            }
            // Clamps the overshoot from the last frame; for example, 0.98 + 0.05 = 1.03 becomes 1.
            color.a = 1;
            image.color = color;

            yield return new WaitForSeconds(0.5f);

            if (onFinished != null)
                onFinished();
        }

        public void Excute()
        {
            StartCoroutine(IExcute());
        }
    }
}
