/*
 * The popup shown when an activity ends. It shows the total score, pops in one point image per
 * earned point and then enables the retry and complete buttons. Awake hides the point images,
 * stops the particles and disables both buttons. Callers show the popup, set the total and call
 * SetActivityPoint, which starts the pop-in coroutine and schedules the button unlock by time
 * rather than by waiting for the coroutine. OnSubmit passes a button index on to onSubmit.
 */
using System;
using System.Collections;
using DG.Tweening;
using Com.ValvaNex.Kidmath.Main;
using Com.ValvaNex.MSUI;
using Com.ValvaNex.Kidmath.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Com.ValvaNex.Kidmath.UI
{
    public class UIActivityCompletePopup : MonoBehaviour
    {
        public Action<int> onSubmit;

        [SerializeField]
        private MSPopup body;
        [SerializeField]
        private Text totalPointText;
        [SerializeField]
        private Transform totalPointTwinkleImage;
        [SerializeField]
        private GameObject[] activityPointImageList;
        [SerializeField]
        private float pointSpeed;
        [SerializeField]
        private ParticleSystem particle;
        [SerializeField]
        private MSButton retryButton;
        [SerializeField]
        private MSButton completeButton;

        private void Awake()
        {
            // Hides the first ten point images, so the list must hold at least ten entries.
            for (int i = 0; i < 10; i++)
                this.activityPointImageList[i].SetActive(false);

            this.particle.Stop();
            this.retryButton.SetInteractable(false);
            this.completeButton.SetInteractable(false);
        }

        /// <summary>
        /// First, every earned image is shown at zero scale so none flashes at full size. Then each
        /// one scales up in turn, one every pointSpeed seconds. The point count must not exceed the
        /// list length.
        /// </summary>
        private IEnumerator ISetActivityPoint(int point)
        {
            for (int i = 0; i < point; i++)
            {
                var pointImage = this.activityPointImageList[i];
                pointImage.SetActive(true);

                pointImage.transform.localScale = Vector2.zero;
            }

            for (int i = 0; i < point; i++)
            {
                var pointImage = this.activityPointImageList[i];

                // DOTween runs each tween on its own; the wait below only spaces the starts, so
                // each image begins just as the previous one finishes.
                var scale = pointImage.transform.DOScale(1, this.pointSpeed);
                scale.SetEase(Ease.OutBack);
                
                yield return new WaitForSeconds(this.pointSpeed);
            }
        }

        private void OnSetActivityPointEnd()
        {
            this.retryButton.SetInteractable(true);
            this.completeButton.SetInteractable(true);
        }

        public void Show()
        {
            var twinkle = DOTween.Sequence();

            // A two-step loop: rotate to 90 degrees while shrinking to 0 over one second, then
            // rotate back while growing to 1. SetLoops(-1) repeats it without end, and each Show
            // call builds a new sequence.
            twinkle.Append(this.totalPointTwinkleImage.DOLocalRotate(new Vector3(0, 0, 90), 1, RotateMode.Fast));
            twinkle.Join(this.totalPointTwinkleImage.DOScale(0, 1));
            twinkle.Append(this.totalPointTwinkleImage.DOLocalRotate(new Vector3(0, 0, 0), 1, RotateMode.Fast));
            twinkle.Join(this.totalPointTwinkleImage.DOScale(1, 1));
            twinkle.SetLoops(-1);

            this.body.Show();

            this.particle.Play();
        }

        public void SetTotalPoint(int point)
        {
            this.totalPointText.text = point.ToString();
        }

        public void SetActivityPoint(int point)
        {
            StartCoroutine(ISetActivityPoint(point));
            // Invoke looks the method up by its name string, so that string must match
            // OnSetActivityPointEnd. The delay covers all pop-ins plus one second; for example, 3
            // points at 0.2 s each unlock the buttons after 1.6 s.
            Invoke("OnSetActivityPointEnd", point * this.pointSpeed + 1);
        }

        public void OnSubmit(int index)
        {
            if (this.onSubmit != null)
                this.onSubmit(index);
        }
    }
}
