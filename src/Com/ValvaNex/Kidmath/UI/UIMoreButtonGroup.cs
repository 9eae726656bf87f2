using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.ValvaNex.Kidmath.UI {
	public class UIMoreButtonGroup : MonoBehaviour {
		/// <summary>
		/// The on select.
		/// </summary>
		public Action<int> onSelect;

		/// <summary>
		/// The button origin.
		/// </summary>
		[SerializeField]
		private UIMoreButton buttonOrigin;

		/// <summary>
		/// The buttons.
		/// </summary>
		private List<UIMoreButton> buttons = new List<UIMoreButton>();

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake() {
			// The template stays hidden. Clones are added under the same parent as its siblings.
			buttonOrigin.gameObject.SetActive(false);
		}

		/// <summary>
		/// Sets the buttons.
		/// </summary>
		/// <param name="icons">Icons.</param>
		/// <param name="labels">Labels.</param>
		public void SetButtons(Sprite[] icons, string[] labels) {
			// labels must be at least as long as icons. Each call adds buttons after the existing
			// ones.
			for (int i = 0; i < icons.Length; i++) {
				var newButton = Instantiate(buttonOrigin);
				newButton.gameObject.SetActive(true);
				newButton.transform.SetParent(buttonOrigin.transform.parent, false);
				newButton.SetIcon(icons[i]);
				newButton.SetLabel(labels[i]);
				newButton.onSelected += (btn) => {
					// The index is the position in buttons counted across all calls, looked up at
					// press time.
					int index = buttons.IndexOf(btn);
					if (onSelect != null) {
						onSelect(index);
					}
				};
				buttons.Add(newButton);
			}
		}
	}
}
