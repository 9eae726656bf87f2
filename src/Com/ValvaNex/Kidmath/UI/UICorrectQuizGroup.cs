using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Com.ValvaNex.Kidmath.UI {
	/// <summary>
	/// Row of non-interactive toggles, one per quiz question, numbered from 1; a toggle turns on
	/// when its question is answered correctly.
	/// </summary>
	public class UICorrectQuizGroup : MonoBehaviour {
		/// <summary>
		/// The origin toggle.
		/// </summary>
		[SerializeField]
		private Toggle originToggle;

		/// <summary>
		/// The toggle list.
		/// </summary>
		private List<Toggle> toggleList;

		/// <summary>
		/// The rect transform.
		/// </summary>
		private RectTransform rectTransform;

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake() {
			rectTransform = GetComponent<RectTransform>();

			// The template stays hidden; only the clones made in Init are shown.
			originToggle.gameObject.SetActive(false);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update() {
			// Keeps the row centred horizontally whenever the transform changes. For a 300-wide
			// rect, x becomes -(300 + 20) / 2 = -160.
			if (rectTransform.hasChanged) {
				float width = rectTransform.rect.width + 20f;
				rectTransform.anchoredPosition = new Vector2(width * -0.5f, rectTransform.anchoredPosition.y);
			}
		}

		/// <summary>
		/// Init the specified count.
		/// </summary>
		/// <param name="count">Count.</param>
		public void Init(int count) {
			toggleList = new List<Toggle>();

			for (var i = 0; i < count; i++) {
				var t = Instantiate(originToggle);
				t.gameObject.SetActive(true);
				t.name = "Toggle (" + (i + 1) + ")";
				t.transform.SetParent(transform, false);
				t.isOn = false;
				t.interactable = false;
				toggleList.Add(t);
			}
		}

		/// <summary>
		/// Set the correct.
		/// </summary>
		/// <param name="num">Number.</param>
		public void SetCorrect(int num) {
			// num is 1-based: 0 or a value above the Init count throws.
			toggleList[num - 1].isOn = true;
		}

		/// <summary>
		/// Gets the correct position.
		/// </summary>
		/// <returns>The correct position.</returns>
		/// <param name="num">Number.</param>
		public Vector2 GetCorrectPosition(int num) {
			// Returns the world position, so an effect can fly to the mark.
			return toggleList[num - 1].transform.position;
		}
	}
}
