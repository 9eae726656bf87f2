/*
 * Holds the curriculum table as a component on a prefab. It keeps two arrays of activities, one
 * per level, and each entry stands for a month. Each month's item list gives the per-week activity
 * ids, icons and goal and description text. The instance property loads the prefab from Resources
 * on first use and clones it, so the table is read from that asset. The lookups take a 1-based
 * month and a 0-based item index. When either index is out of range they log a warning and return
 * an empty or null result.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Com.ValvaNex.Kidmath.Data
{
    public class Category : MonoBehaviour
    {
        public enum Level { A, B }

        [System.Serializable]
        public class Activity
        {
            /// <summary>
            /// The box group title is built from num. OnValidate fills it in the editor so each
            /// activity's box shows its 1-based position.
            /// </summary>
            [HideInInspector]
            public string num;
            [BoxGroup("$num", centerLabel: false)]
            [HideLabel]
            public string label;
            [BoxGroup("$num", centerLabel: false)]
            [HideLabel]
            public bool enabled;
            [BoxGroup("$num", centerLabel: false)]
            public Item[] itemList;

            [System.Serializable]
            public class Item
            {
                [HorizontalGroup("ITEM", MaxWidth = 30, MarginLeft = 10)]
                [HideLabel]
                public bool enabled;
                [HorizontalGroup("ITEM")]
                [HideLabel]
                public string id;
                [HorizontalGroup("ITEM")]
                [HideLabel]
                public Sprite icon;

                public Info info;

                [System.Serializable]
                public class Info
                {
                    public string goal;
                    public string discription;
                }
            }
        }

        [LabelText("LEVEL A")]
        public Activity[] levelAList;
        [LabelText("LEVEL B")]
        public Activity[] levelBList;

        private static Category _instance;
        public static Category instance
        {
            get
            {
                // On first access this loads the asset named Category from a Resources folder and
                // instantiates a copy. Later accesses return that copy until it is destroyed;
                // after that, Unity's null check reports true and a fresh copy is loaded.
                if (_instance == null)
                {
                    _instance = Instantiate(Resources.Load<Category>(typeof(Category).Name));
                    _instance.name = typeof(Category).Name + "(singleton)";
                }

                return _instance;
            }
        }

        /// <summary>
        /// Runs in the editor when values change. Entries are numbered from 1, so entry 0 gets "1"
        /// plus the suffix, which matches the 1-based month the lookups use.
        /// </summary>
        private void OnValidate()
        {
            for (int i = 0; i < levelAList.Length; i++)
            {
                int j = i + 1;
                levelAList[i].num = j + "호";
            }

            for (int i = 0; i < levelBList.Length; i++)
            {
                int j = i + 1;
                levelBList[i].num = j + "호";
            }
        }

        /// <summary>
        /// The month is 1-based: month 3 checks index 2, and the result is true only if that entry
        /// exists and is enabled. A month past the end of the list returns false.
        /// </summary>
        public bool ContainMonth(Level level, int month)
        {
            switch (level)
            {
                case Level.A:
                    if (month <= levelAList.Length)
                        if (levelAList[month - 1].enabled)
                            return true;

                    return false;

                case Level.B:
                    if (month <= levelBList.Length)
                        if (levelBList[month - 1].enabled)
                            return true;

                    return false;
            }

            return false;
        }

        public string GetMonthLabel(Level level, int month)
        {
            // Any level other than A selects the B list.
            var list = level == Level.A ? levelAList : levelBList;

            try
            {
                // A month outside the list logs a warning and falls through to the empty result.
                return list[month - 1].label;
            }
            catch (System.IndexOutOfRangeException e)
            {
                Debug.LogWarning(e.Message);
            }

            return string.Empty;
        }

        public Activity.Item.Info GetActivityInfo(Level level, int month, int index)
        {
            var list = level == Level.A ? levelAList : levelBList;

            try
            {
                // Both indexes are checked by the array access. For example, month 2 with index 1
                // reads the second item of the second entry; if either is out of range, the method
                // logs a warning and returns null.
                return list[month - 1].itemList[index].info;
            }
            catch (System.IndexOutOfRangeException e)
            {
                Debug.LogWarning(e.Message);
            }

            return null;
        }

        public string GetActivityID(Level level, int month, int index, bool checkEnabled = true)
        {
            var list = level == Level.A ? levelAList : levelBList;

            try
            {
                var item = list[month - 1].itemList[index];
                // With checkEnabled true, a disabled item yields an empty string, the same as an
                // out-of-range index. With false, the id is returned whatever the item's enabled
                // flag says.
                if (checkEnabled)
                {
                    if (item.enabled)
                        return item.id;
                }
                else
                    return item.id;
            }
            catch (System.IndexOutOfRangeException e)
            {
                Debug.LogWarning(e.Message);
            }

            return string.Empty;
        }
    }
}
