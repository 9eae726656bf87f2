/*
 * Wraps an MSPopup confirmation dialog that has a text message and two caller-assigned callbacks.
 * The OnConfirm and OnCancel handlers forward to `onConfirm` and `onCancel`.
 */
using System;
using Com.ValvaNex.MSUI;
using UnityEngine;
using UnityEngine.UI;

namespace Com.ValvaNex.Kidmath.UI
{
    public class UIConfirmPopup : MonoBehaviour
    {
        [SerializeField] private MSPopup body;
        public Action onConfirm;
        public Action onCancel;
        [SerializeField] private Text infoText;

        public void OnConfirm()
        {
            // When no callback is assigned, the call does nothing.
            if (onConfirm != null)
            {
                onConfirm();
            }
        }

        public void OnCancel()
        {
            if (onCancel != null)
            {
                onCancel();
            }
        }

        /// <summary>
        /// Replaces the popup's message text with the given string.
        /// </summary>
        public void SetInfo(string info)
        {
            infoText.text = info;
        }

        public void Show()
        {
            body.Show(false);
        }
    }
}
