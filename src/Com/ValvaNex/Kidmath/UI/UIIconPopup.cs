using System;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.UI {
	/// <summary>
	/// Icon chooser. Picking an icon moves the selection marker, raises onSelect and hides the
	/// popup.
	/// </summary>
	public class UIIconPopup : MonoBehaviour {
		/// <summary>
		/// The on select.
		/// </summary>
		public Action<int> onSelect;

		/// <summary>
		/// The body.
		/// </summary>
		[SerializeField]
		private MSPopup body;

		/// <summary>
		/// The button group.
		/// </summary>
		[SerializeField]
		private GameObject buttonGroup;

		/// <summary>
		/// The button.
		/// </summary>
		[SerializeField]
		private MSButton button;

		/// <summary>
		/// The selected state image.
		/// </summary>
		[SerializeField]
		private GameObject selectedStateImage;

		/// <summary>
		/// The buttons.
		/// </summary>
		private MSButton[] buttons;

		/// <summary>
		/// Sets the buttons.
		/// </summary>
		/// <param name="icons">Icons.</param>
		public void SetButtons(Sprite[] icons) {
			buttons = new MSButton[icons.Length];
			for (int i = 0; i < icons.Length; i++) {
				var newButton = Instantiate(button);
				newButton.gameObject.SetActive(true);
				newButton.name = button.name + "(" + i + ")";
				// SetParent keeps the world transform, which can change the local scale; the next
				// line resets it to one.
				newButton.transform.SetParent(buttonGroup.transform);
				newButton.transform.localScale = Vector2.one;
				var image = newButton.GetComponentInChildren<Image>();
				image.sprite = icons[i];
				// Each icon is shown at its sprite's own pixel size.
				image.SetNativeSize();
				buttons.SetValue(newButton, i);
				newButton.onTrigger = (btn, type) => {
					// The index is found at press time and equals i, because each button is stored
					// in its own slot.
					int index = Array.IndexOf(buttons, newButton);
					Select(index);
					if (onSelect != null) {
						onSelect(index);
					}
					body.Hide(false);
				};
			}
			button.gameObject.SetActive(false);
		}

		/// <summary>
		/// Select the specified index.
		/// </summary>
		/// <param name="index">Index.</param>
		public void Select(int index) {
			// Moves the marker in world space. index must be within the last icons array.
			selectedStateImage.transform.position = buttons[index].transform.position;
		}

		/// <summary>
		/// Show this instance.
		/// </summary>
		public void Show() {
			body.Show(false);
		}
	}
}
