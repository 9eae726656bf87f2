using System;
using UnityEngine;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.UI {
	/// <summary>
	/// Pick-list that lifts its own Canvas above a blocker while open. Clicking the blocker closes
	/// the list without changing the selection.
	/// </summary>
	public class UIDropdown : MonoBehaviour {
		/// <summary>
		/// The on value changed.
		/// </summary>
		public Action<int, string> onValueChanged;

		/// <summary>
		/// The switch button.
		/// </summary>
		[SerializeField]
		private MSButton switchButton;

		/// <summary>
		/// The check off mark.
		/// </summary>
		[SerializeField]
		private GameObject checkOffMark;

		/// <summary>
		/// The check on mark.
		/// </summary>
		[SerializeField]
		private GameObject checkOnMark;

		/// <summary>
		/// The item group.
		/// </summary>
		[SerializeField]
		private GameObject itemGroup;

		/// <summary>
		/// The item origin.
		/// </summary>
		[SerializeField]
		private UIDropdownItem itemOrigin;

		/// <summary>
		/// The blocker.
		/// </summary>
		[SerializeField]
		private MSButton blocker;

		/// <summary>
		/// The values.
		/// </summary>
		[SerializeField]
		private string[] values;

		/// <summary>
		/// The canvas.
		/// </summary>
		private Canvas canvas;

		/// <summary>
		/// The sorting order origin.
		/// </summary>
		private int sortingOrderOrigin;

		/// <summary>
		/// The is on.
		/// </summary>
		private bool isOn;

		/// <summary>
		/// The items.
		/// </summary>
		private UIDropdownItem[] items;

		/// <summary>
		/// -1 means nothing is selected yet, so SelectItem has no previous highlight to clear.
		/// </summary>
		private int _selectedItemIndex = -1;
		/// <summary>
		/// Gets the index of the selected item.
		/// </summary>
		/// <value>The index of the selected item.</value>
		public int selectedItemIndex { get { return _selectedItemIndex; } }

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake() {
			// Needs a Canvas on this object. Its starting sortingOrder is the base that is
			// restored on close.
			canvas = GetComponent<Canvas>();
			sortingOrderOrigin = canvas.sortingOrder;

			itemOrigin.gameObject.SetActive(false);
			blocker.onTrigger += (btn, type) => {
				CheckOn(false);
			};
			// Assigned with = so it replaces any earlier handler, unlike the blocker's +=.
			switchButton.onTrigger = (btn, type) => {
				CheckOn(true);
			};

			CheckOn(false);
			// Builds the items from the serialized values. The first item is selected without
			// raising onValueChanged.
			SetItemList(values);

			if (0 < values.Length) {
				SelectItem(0);
			}
		}

		/// <summary>
		/// Checks on.
		/// </summary>
		/// <param name="on">If set to <c>true</c> on.</param>
		private void CheckOn(bool on) {
			if (on) {
				// While open, the list sits at base + 2 and the blocker at base + 1. With base 5,
				// the blocker (6) covers everything below the list (7).
				canvas.sortingOrder = sortingOrderOrigin + 2;
				blocker.gameObject.SetActive(true);
				blocker.GetComponent<Canvas>().sortingOrder = canvas.sortingOrder - 1;
				checkOffMark.SetActive(false);
				checkOnMark.SetActive(true);
				itemGroup.SetActive(true);
			}
			else {
				canvas.sortingOrder = sortingOrderOrigin;
				blocker.gameObject.SetActive(false);
				checkOffMark.SetActive(true);
				checkOnMark.SetActive(false);
				itemGroup.SetActive(false);
			}

			isOn = on;
		}

		/// <summary>
		/// Selects the value.
		/// </summary>
		/// <param name="value">Value.</param>
		private void SelectValue(string value) {
			switchButton.GetComponentInChildren<UnityEngine.UI.Text>().text = value;

			CheckOn(false);
		}

		/// <summary>
		/// Sets the item list.
		/// </summary>
		/// <param name="values">Values.</param>
		public void SetItemList(string[] values) {
			this.values = values;

			if (items != null) {
				foreach (var item in items) {
					Destroy(item.gameObject);
				}
				System.Array.Clear(items, 0, items.Length);
			}
			// The old selection may lie beyond the new list, so nothing is selected until SelectItem.
			_selectedItemIndex = -1;

			items = new UIDropdownItem[values.Length];
			int i = 0;
			foreach (var value in values) {
				var newItem = Instantiate(itemOrigin);
				newItem.gameObject.SetActive(true);
				newItem.name = string.Format("Item {0}", i);
				newItem.transform.SetParent(itemGroup.transform, false);
				newItem.SetLabel(value);
				newItem.onTrigger = (item) => {
					SelectValue(value);
					// The index is looked up by value, so a duplicated string always resolves to
					// its first occurrence.
					int index = System.Array.IndexOf(values, value);
					SelectItem(index, true);
				};
				items.SetValue(newItem, i);
				i++;
			}
		}

		/// <summary>
		/// Selects the item.
		/// </summary>
		/// <param name="index">Index.</param>
		public void SelectItem(int index, bool trigger = false) {
			// Unhighlights the previous item before highlighting the new one.
			if (0 <= _selectedItemIndex) {
				items[_selectedItemIndex].SetSelectedState(false);
			}

			_selectedItemIndex = index;
			// index must be within values; an out-of-range index throws.
			switchButton.GetComponentInChildren<UnityEngine.UI.Text>().text = values[index];
			items[index].SetSelectedState(true);

			CheckOn(false);

			// Fires only when trigger is true, as on a user pick, not on programmatic selection.
			if (trigger && onValueChanged != null) {
				onValueChanged(index, values[index]);
			}
		}
	}
}
