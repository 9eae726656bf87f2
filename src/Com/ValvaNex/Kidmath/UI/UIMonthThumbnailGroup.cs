using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Com.ValvaNex.Kidmath.UI {
	public class UIMonthThumbnailGroup : MonoBehaviour {
		/// <summary>
		/// The scroll rect.
		/// </summary>
		[SerializeField]
		private ScrollRect scrollRect;

		/// <summary>
		/// Sets the position.
		/// </summary>
		/// <param name="position">Position.</param>
		public void SetPosition(float position) {
			// position 0 means the top, because a normalized position of 1 is the top; 0.25
			// scrolls to 0.75.
			scrollRect.DOVerticalNormalizedPos(1.0f - position, 0.5f);
		}
	}
}
