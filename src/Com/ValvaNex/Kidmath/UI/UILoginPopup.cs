using System;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.UI {
	/// <summary>
	/// Sign-in dialog. It never validates the input or hides itself; the onConfirm handler decides
	/// what happens.
	/// </summary>
	public class UILoginPopup : MonoBehaviour {
		/// <summary>
		/// The on confirm.
		/// </summary>
		public Action<string, string> onConfirm;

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
		/// The password input field.
		/// </summary>
		[SerializeField]
		private InputField passwordInputField;

		/// <summary>
		/// Raises the confirm event.
		/// </summary>
		public void OnConfirm() {
			// Passes the raw field texts, which may be empty.
			if (onConfirm != null) {
				onConfirm(emailInputField.text, passwordInputField.text);
			}
		}

		/// <summary>
		/// Show this instance.
		/// </summary>
		public void Show() {
			body.Show(false);
		}

		/// <summary>
		/// Hide this instance.
		/// </summary>
		public void Hide() {
			body.Hide(false);
		}
	}
}
