/*
 * A panel that shows an activity's goal and description as one text block with two headed
 * sections.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.ValvaNex.Kidmath.UI
{
    public class UIActivityInfoPanel : MonoBehaviour
    {
        [SerializeField]
        private Text text;

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public void SetInfo(string goal, string discription)
        {
            // An empty or null goal hides the panel and keeps the previous text. The description
            // may be empty.
            if (string.IsNullOrEmpty(goal))
            {
                Hide();
                return;
            }

            // The result is a heading, the goal, a blank line, a second heading and the
            // description, each on its own line.
            this.text.text = "[ 목표 ]";
            this.text.text += "\n";
            this.text.text += goal;
            this.text.text += "\n";
            this.text.text += "\n";
            this.text.text += "[ 활동 ]";
            this.text.text += "\n";
            this.text.text += discription;
        }
    }
}
