/*
 * Runs a screen transition built from a radial-fill Image and a Spine skeleton animation, driven
 * by coroutines. Close fills the image from 0 to 1 while scaling the skeleton up and playing
 * "run". Open empties the image again, shrinks the skeleton once near the end, and then resets the
 * state. The fill moves by 1 per second of frame time, so each direction takes about one second.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Com.ValvaNex.Kidmath.UI
{
    public class UIActivityTransition : MonoBehaviour
    {
        [SerializeField] private Image filledImage;
        [SerializeField] private SkeletonAnimation anim;
        private bool animationExcuted;

        private void Awake()
        {
            // Starts hidden: the fill is empty, raycasts pass through, and the skeleton is scaled
            // to zero.
            filledImage.fillAmount = 0;
            filledImage.raycastTarget = false;
            anim.transform.localScale = Vector2.zero;
        }

        public void Open()
        {
            StartCoroutine(IOpen());
        }

        private IEnumerator IOpen()
        {
            filledImage.fillClockwise = true;
            while (0 < filledImage.fillAmount)
            {
                filledImage.fillAmount -= 1 * Time.deltaTime;

                // At a fill of 0.2 or below, the flag makes sure the shrink tween starts only once
                // rather than again on every frame.
                if (filledImage.fillAmount <= 0.2f && animationExcuted == false)
                {
                    anim.transform.DOScale(0f, 0.2f);
                    animationExcuted = true;
                }

                yield return null;
            }

            // Once the fill is empty, input is let through again and the flag is cleared so the
            // next Open can shrink the skeleton again.
            filledImage.raycastTarget = false;
            anim.AnimationName = string.Empty;
            animationExcuted = false;
        }

        public void Close()
        {
            StartCoroutine(IClose());
        }

        private IEnumerator IClose()
        {
            anim.transform.DOScale(100f, 0.2f);
            anim.AnimationName = "run";
            // While the image is covering the screen it catches raycasts, which blocks input to
            // the UI beneath it.
            filledImage.raycastTarget = true;
            filledImage.fillClockwise = false;
            while (filledImage.fillAmount < 1)
            {
                filledImage.fillAmount += 1 * Time.deltaTime;
                yield return null;
            }
        }
    }
}
