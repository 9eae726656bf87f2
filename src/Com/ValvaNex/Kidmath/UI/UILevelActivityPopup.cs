using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.Kidmath.Data;

namespace Com.ValvaNex.Kidmath.UI {
	public class UILevelActivityPopup : MonoBehaviour {
		/// <summary>
		/// The popup.
		/// </summary>
		[SerializeField]
		private MSUI.MSPopup popup;

		/// <summary>
		/// The background image.
		/// </summary>
		[SerializeField]
		private Image[] backgroundImages;

		/// <summary>
		/// The icon image.
		/// </summary>
		[SerializeField]
		private Image[] iconImages;

		/// <summary>
		/// Show the specified level and icons.
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="icons">Icons.</param>
		public void Show(int level, Sprite[] icons, bool instant = false) {
			// Both backgrounds are hidden before the one for level is shown, so level must be 0 or
			// 1.
			backgroundImages[0].gameObject.SetActive(false);
			backgroundImages[1].gameObject.SetActive(false);
			backgroundImages[level].gameObject.SetActive(true);
			// icons may be shorter than iconImages, and the remaining images keep their sprites; a
			// longer icons array throws.
			for (int i = 0; i < icons.Length; i++) {
				iconImages[i].sprite = icons[i];
			}
			popup.Show(instant);
		}

		/// <summary>
		/// Hide this instance.
		/// </summary>
		public void Hide() {
			popup.Hide(false);
		}
	}
}
