using System;
using UnityEngine;
using UnityEngine.UI;

namespace Com.ValvaNex.Kidmath.UI {
	/// <summary>
	/// Menu button that passes itself to onSelected so the group can find its index. OnSelected
	/// takes no arguments, so it can be bound to a UI event.
	/// </summary>
	public class UIMoreButton : MonoBehaviour {
		/// <summary>
		/// The on selected.
		/// </summary>
		public Action<UIMoreButton> onSelected;

		/// <summary>
		/// The icon.
		/// </summary>
		[SerializeField]
		private Image icon;

		/// <summary>
		/// The label.
		/// </summary>
		[SerializeField]
		private Text label;

		/// <summary>
		/// Raises the selected event.
		/// </summary>
		public void OnSelected() {
			if (onSelected != null) {
				onSelected(this);
			}
		}

		/// <summary>
		/// Sets the icon.
		/// </summary>
		/// <param name="icon">Icon.</param>
		public void SetIcon(Sprite icon) {
			this.icon.sprite = icon;
		}

		/// <summary>
		/// Sets the label.
		/// </summary>
		/// <param name="label">Label.</param>
		public void SetLabel(string label) {
			this.label.text = label;
		}
	}
}
