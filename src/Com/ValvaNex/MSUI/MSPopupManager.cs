/*
 * Keeps a static registry of currently open popups, shared by every popup. MSPopup consults it to
 * reject a duplicate Show or a Hide on a popup that is not open. OnPopupAdded or OnPopupRemoved is
 * raised after each change so other code can react.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Com.ValvaNex.MSUI
{
    public class MSPopupManager
    {
        private static List<MSPopup> list = new List<MSPopup>();

        public static Action<MSPopup> OnPopupAdded;
        public static Action<MSPopup> OnPopupRemoved;

		public static bool Contains(MSPopup popup)
		{
			return list.Contains (popup);
		}

		public static int GetCount()
		{
			return list.Count;
		}

        /// <summary>
        /// Does not check for duplicates; MSPopup.Show tests Contains before calling this.
        /// </summary>
        public static void Add(MSPopup popup)
        {
            list.Add(popup);

            if(OnPopupAdded != null)
            {
                OnPopupAdded(popup);
            }
        }

        public static void Remove(MSPopup popup)
        {
            list.Remove(popup);

            if (OnPopupRemoved != null)
            {
                OnPopupRemoved(popup);
            }
        }
    }
}
