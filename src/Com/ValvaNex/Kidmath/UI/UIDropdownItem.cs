using System;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.UI {
	/// <summary>
	/// One row of UIDropdown; it forwards its button press to onTrigger and passes itself.
	/// </summary>
	public class UIDropdownItem : MonoBehaviour {
		/// <summary>
		/// The on trigger.
		/// </summary>
		public Action<UIDropdownItem> onTrigger;

		/// <summary>
		/// The label text.
		/// </summary>
		[SerializeField]
		private Text labelText;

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
		/// Awake this instance.
		/// </summary>
		private void Awake() {
			// Replaces any handler already on the button. Nothing is raised while onTrigger is
			// unset.
			button.onTrigger = (btn, type) => {
				if (onTrigger != null) {
					onTrigger(this);
				}
			};

			// Items start unhighlighted until UIDropdown selects one.
			SetSelectedState(false);
		}

		/// <summary>
		/// Sets the label.
		/// </summary>
		/// <param name="label">Label.</param>
		public void SetLabel(string label) {
			labelText.text = label;
		}

		/// <summary>
		/// Sets the state of the selected.
		/// </summary>
		/// <param name="value">If set to <c>true</c> value.</param>
		public void SetSelectedState(bool value) {
			selectedStateImage.SetActive(value);
		}
	}
}
