using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.Kidmath.Data;
using static Com.ValvaNex.Kidmath.Data.Category;
using DG.Tweening;

namespace Com.ValvaNex.Kidmath.UI {
	public class UIMonthThumbnail : MonoBehaviour {
		/// <summary>
		/// The image.
		/// </summary>
		[SerializeField]
		private Image image;

		/// <summary>
		/// The level color sprites.
		/// </summary>
		[SerializeField]
		private Sprite[] levelColorSprites;

		/// <summary>
		/// The labels.
		/// </summary>
		[SerializeField]
		private Text month;
		[SerializeField]
		private Text title;

		/// <summary>
		/// The tweener.
		/// </summary>
		private Tweener tweener;

		/// <summary>
		/// Sets the level.
		/// </summary>
		/// <param name="level">Level.</param>
		public void SetLevel(Level level) {
			// The level's numeric value indexes the sprite array, so every Level value needs a
			// sprite at that position.
			image.sprite = levelColorSprites[(int)level];
		}

		/// <summary>
		/// Sets the label.
		/// </summary>
		/// <param name="month">Month.</param>
		/// <param name="title">Title.</param>
		public void SetLabel(int month, string title) {
			// The month number is followed by four spaces and a suffix, e.g. 3 becomes "3    호".
			this.month.text = month.ToString() + "    호";
			this.title.text = title;
		}

		/// <summary>
		/// Ons this instance.
		/// </summary>
		public void On() {
			// A running scale tween is killed first so that On and Off never fight over the scale.
			if (tweener != null) {
				tweener.Kill();
			}

			// Grows to full size, while Off shrinks to 0.8; both take half a second.
			tweener = image.transform.DOScale(1.0f, 0.5f);
		}

		/// <summary>
		/// Offs this instance.
		/// </summary>
		public void Off() {
			if (tweener != null) {
				tweener.Kill();
			}

			tweener = image.transform.DOScale(0.8f, 0.5f);
		}
	}
}
