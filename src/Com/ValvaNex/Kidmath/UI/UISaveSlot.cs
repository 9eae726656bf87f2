/*
 * Shows one save record slot, either as an empty placeholder that pulses in size or as a record
 * with a date, progress text and an icon. Clicks on its icon, submit and remove buttons are passed
 * on to callbacks that the owner sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.MSUI;
using DG.Tweening;

namespace Com.ValvaNex.Kidmath.UI
{
    /// <summary>
    /// 기록 슬롯
    /// </summary>
    public class UISaveSlot : MonoBehaviour
    {
        /// <summary>
        /// Callbacks set by the owner; each may be null, and then the matching button click does
        /// nothing.
        /// </summary>
        public Action onIcon;
        public Action onSubmit;
        public Action onRemove;

        [SerializeField]
        private GameObject placeHolder;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private MSButton iconButton;
        [SerializeField]
        private Text dateText;
        [SerializeField]
        private Text progressText;
        [SerializeField]
        private MSButton submitButton;
        [SerializeField]
        private MSButton removeButton;

        /// <summary>
        /// The lambdas read the action fields only when clicked, so the owner may assign them after
        /// Awake.
        /// </summary>
        private void Awake()
        {
            submitButton.onTrigger = (btn, type) =>
            {
                if (onSubmit != null) onSubmit();
            };

            iconButton.onTrigger = (btn, type) =>
            {
                if (onIcon != null) onIcon();
            };

            removeButton.onTrigger = (btn, type) =>
            {
                if (onRemove != null) onRemove();
            };

            placeHolder.transform.DOScale(1.05f, 1.0f).SetLoops(-1, LoopType.Yoyo); //infinity loop
        }

        /// <summary>
        /// Overload without a date marks the slot as empty: it shows the placeholder and clears the
        /// date text.
        /// </summary>
        public void SetDate()
        {
            placeHolder.SetActive(true);
            dateText.text = string.Empty;
        }
        public void SetDate(DateTime date)
        {
            placeHolder.SetActive(false);
            // Month 3 and day 5 are padded to 03 and 05; the year is printed as is.
            dateText.text = date.Year+"."+date.Month.ToString("D2")+"."+date.Day.ToString("D2");
        }
        public void SetProgress(string progress)
        {
            progressText.text = progress;
        }
        public void SetIcon(Sprite icon)
        {
            iconImage.sprite = icon;
        }
        public void SetRemoveActivate(bool activate)
        {
            removeButton.gameObject.SetActive(activate);
        }
    }
}
