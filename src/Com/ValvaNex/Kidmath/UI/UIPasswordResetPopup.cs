using System;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.UI {
	/// <summary>
	/// Email-only dialog. It stays open after confirm until Hide is called.
	/// </summary>
	public class UIPasswordResetPopup : MonoBehaviour {
		/// <summary>
		/// The on confirm.
		/// </summary>
		public Action<string> onConfirm;

		/// <summary>
		/// The body.
		/// </summary>
		[SerializeField]
		private MSPopup body;

		/// <summary>
		/// The email input field.
		/// </summary>
		[SerializeField]
		private InputField emailInputField;

		/// <summary>
		/// Raises the confirm event.
		/// </summary>
		public void OnConfirm() {
			if (onConfirm != null) {
				// The email text is passed unchecked and may be empty.
				onConfirm(emailInputField.text);
			}
		}

		/// <summary>
		/// Hide this instance.
		/// </summary>
		public void Hide() {
			body.Hide(false);
		}
	}
}
