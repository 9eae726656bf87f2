/*
 * The button view for one weekly activity. It forwards the wrapped MSButton's trigger as its own
 * onTrigger, passing itself as the argument, and it exposes setters for the level color, the week
 * label and the icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.UI
{
    public class UIActivityButton : MonoBehaviour
    {
        public Action<UIActivityButton> onTrigger;

        [SerializeField]
        private MSButton button;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text weekText;
        [SerializeField]
        private Sprite waitSprite;
        [SerializeField]
        private Image levelColorImage;
        [SerializeField]
        private Sprite[] levelColorSprites;

        private void Awake()
        {
            // The trigger type is dropped; listeners learn only which UIActivityButton fired.
            this.button.onTrigger = (btn, type) =>
            {
                if (this.onTrigger != null)
                    this.onTrigger(this);
            };
        }

        public void SetLevel(Category.Level level)
        {
            // The enum value indexes the sprite array, so A uses sprite 0 and B uses sprite 1; the
            // array needs one entry per level.
            this.levelColorImage.sprite = this.levelColorSprites[(int)level];
        }

        public void SetWeek(int week)
        {
            // Appends the fixed suffix to the number; for example, 3 becomes "3주차".
            this.weekText.text = week + "주차";
        }

        public void SetIcon(Sprite icon)
        {
            // A null icon shows the placeholder sprite instead of an empty image.
            if (icon == null)
                this.icon.sprite = this.waitSprite;
            else
                this.icon.sprite = icon;
        }
    }
}
