/*
 * A popup for choosing a weekly activity. It shows the level, month and week selection, the month
 * label, two activity buttons and an optional info panel, and it reports back through events.
 * Awake wires the MSPopup show and hide events to onShowed and onHided, and the lock toggle to the
 * unlock indicator. It also wires the basic and difficult buttons to onSelectActivity with 0 and
 * 1. Start fills the dropdowns, and SetCategory updates the view for a level, a 1-based month and
 * a 0-based week index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.Kidmath.Activity;
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.Kidmath.Main;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.UI
{
    public class UIActivityPopup : MonoBehaviour
    {
        public Action onShowed;
        public Action onHided;
        public Action<int> onSelectActivity;

        public Toggle lockToggle;
        [SerializeField]
        private GameObject unlockStateImage;

        [SerializeField]
        private GameObject[] levelImages;

        public UIDropdown levelDropdown;
        public UIDropdown monthDropdown;
        public UIDropdown activityDropdown;
        public Text monthLabelText;

        /// <summary>
        /// Set by the caller. When false, the info button shows a toast instead of the panel.
        /// </summary>
        [HideInInspector]
        public bool canShowActivityInfo;
        [SerializeField]
        private UIActivityInfoPanel activityInfoPanel;

        [SerializeField]
        private MSButton basicActivityButton;
        [SerializeField]
        private Image basicActivityImage;
        [SerializeField]
        private MSButton difficultActivityButton;
        [SerializeField]
        private Image difficultActivityImage;

        [SerializeField]
        private MSPopup body;

        private void Awake()
        {
            this.body.onShow = (popup) =>
            {
                if (this.onShowed != null)
                    this.onShowed();
            };
            this.body.onHide = (popup) =>
            {
                if (this.onHided != null)
                    this.onHided();
            };

            // The indicator starts hidden and then mirrors the toggle, showing while the toggle is
            // off.
            this.unlockStateImage.SetActive(false);
            this.lockToggle.onValueChanged.AddListener((bool isOn) =>
            {
                this.unlockStateImage.SetActive(!isOn);
            });

            this.basicActivityButton.onTrigger = (btn, type) =>
            {
                if (this.onSelectActivity != null)
                    this.onSelectActivity(0);
            };
            this.difficultActivityButton.onTrigger = (btn, type) =>
            {
                if (this.onSelectActivity != null)
                    this.onSelectActivity(1);
            };
        }

        private void Start()
        {
            this.levelDropdown.SetItemList(new string[] { "Level A", "Level B" });
            // Fixed at twelve months and four weeks, however many entries Category holds. The
            // month suffix matches the one OnValidate gives Category entries.
            this.monthDropdown.SetItemList(new string[] { "1호", "2호", "3호", "4호", "5호", "6호", "7호", "8호", "9호", "10호", "11호", "12호",});
            this.activityDropdown.SetItemList(new string[] { "1주차", "2주차", "3주차", "4주차" });

            this.activityInfoPanel.Hide();
        }

        public void Show(bool instant = false)
        {
            this.body.Show(instant);
        }

        public void Hide()
        {
            this.body.Hide();
        }

        public void SetCategory(Category.Level level, int month, int index, string monthLabel, Sprite basicActivityIcon, Sprite difficultActivityIcon)
        {
            foreach (var levelImage in this.levelImages)
            {
                // Shows only the image whose array position equals the level's enum value (A=0,
                // B=1). Array.IndexOf returns the first match, so each image must appear only once
                // in the array.
                if (Array.IndexOf(this.levelImages, levelImage) == (int)level)
                    levelImage.SetActive(true);
                else
                    levelImage.SetActive(false);
            }
            this.levelDropdown.SelectItem((int)level, false);

            // The month is 1-based and the dropdown is 0-based; month 5 selects item 4, the fifth
            // entry.
            this.monthDropdown.SelectItem(month - 1, false);
            this.activityDropdown.SelectItem(index, false);
            this.monthLabelText.text = monthLabel;

            // A null icon hides its image object rather than showing an empty sprite.
            this.basicActivityImage.gameObject.SetActive(basicActivityIcon != null);
            this.basicActivityImage.sprite = basicActivityIcon;

            this.difficultActivityImage.gameObject.SetActive(difficultActivityIcon != null);
            this.difficultActivityImage.sprite = difficultActivityIcon;
        }

        public void ShowActivityInfo()
        {
            if (this.canShowActivityInfo)
                this.activityInfoPanel.Show();
            else
                UIToast.instance.Show("준비 중", 2);
        }

        public void HideActivityInfo()
        {
            this.activityInfoPanel.Hide();
        }

        /// <summary>
        /// Forwards to the panel, which hides itself when the goal is empty. This call does not
        /// show the panel; ShowActivityInfo does.
        /// </summary>
        public void SetActivityInfo(string goal, string discription)
        {
            this.activityInfoPanel.SetInfo(goal, discription);
        }
    }
}
