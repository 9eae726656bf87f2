/*
 * Labels each serialized month button with its one-based list position and reports that number
 * through OnSelectedMonth when pressed; Show and Hide pass false to the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.UI {
	public class UILevelMonthPopup : MonoBehaviour {
		/// <summary>
		/// The month selected.
		/// </summary>
		public Action<int> OnSelectedMonth;

		[SerializeField]
		private MSPopup popup = null;
		[SerializeField]
		private List<MSButton> buttonList = null;

		private void Awake() {
			foreach (var button in buttonList) {
				// IndexOf returns the first match, so the third button becomes month 3, and a
				// button listed twice keeps the earlier number.
				int month = buttonList.IndexOf(button) + 1;
				button.GetComponentInChildren<Text>().text = month.ToString();
				button.onTrigger = (btn, type) => {
					if (OnSelectedMonth != null) {
						OnSelectedMonth(month);
					}
				};
			}
		}

		public void Show() {
			popup.Show(false);
		}

		public void Hide() {
			popup.Hide(false);
		}
	}
}
