/*
 * Keeps a horizontal ScrollRect on one of `count` pages and marks that page in a row of indicator
 * images. SetIndex turns a page index into a normalized position, either jumping there at once or
 * tweening there with DOTween over `scrollSpeed` seconds. The `max` value is set in Awake, so
 * SetIndex relies on Awake having run first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Com.ValvaNex.Kidmath.UI
{
    public class UIActivityScrollView : MonoBehaviour
    {
        [SerializeField] private int count;
        [SerializeField] private Image[] indexImages;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private float scrollSpeed;

        private int max;

        private void Awake()
        {
            // Highest page index, used as the divisor that maps an index to the range 0 to 1.
            max = count - 1;
        }

        public void SetIndex(int index, bool instant = true)
        {
            if (instant)
            {
                // For example, with `count` 5 and index 2, max is 4, so the position is 2 / 4 =
                // 0.5.
                scrollRect.horizontalNormalizedPosition = (float) index / max;
            }
            else
            {
                float end;
                if (index == 0)
                {
                    // The animated scroll to the first page aims slightly below 0, and the last
                    // page slightly above 1.
                    end = -0.02f;
                }
                else if (index == max)
                {
                    end = 1.02f;
                }
                else
                {
                    end = (float) index / max;
                }

                scrollRect.DOHorizontalNormalizedPos(end, scrollSpeed);
            }

            Color color = Color.white;
            // Hides every indicator by setting its alpha to 0, then shows only the one for
            // `index`, which must be a valid index into `indexImages`.
            foreach (var image in indexImages)
            {
                color.a = 0;
                image.color = color;
            }

            color.a = 1f;
            indexImages[index].color = color;
        }
    }
}
