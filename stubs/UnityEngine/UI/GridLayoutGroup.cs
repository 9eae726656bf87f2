// Stand-in for UnityEngine.UI.GridLayoutGroup (with UnityEngine.RectOffset and TextAnchor): lays its
// active children out in cells, as Unity's layout does when the grid is enabled and whenever its
// children or settings change (checked after LateUpdate, before the frame is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
}

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
        public Corner startCorner;
        public Axis startAxis;
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        /// <summary>
        /// Unity's constraintCount property raises any value below 1 to 1; this plain field keeps
        /// whatever is assigned.
        /// </summary>
        public int constraintCount = 2;
        [NonSerialized] int laidOut;

        void OnEnable() => Layout();

        void LateUpdate()
        {
            if (State(out _) != laidOut) Layout();
        }

        /// <summary>A hash of what the layout depends on, and the active children in order.</summary>
        int State(out List<RectTransform> children)
        {
            children = new List<RectTransform>();
            var h = new HashCode();
            foreach (object o in new object[] { cellSize, spacing, padding.left, padding.right, padding.top, padding.bottom, childAlignment, startCorner, startAxis, constraint, constraintCount })
                h.Add(o);
            if (transform is RectTransform r) h.Add(r.sizeDelta);
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i) is RectTransform c && c.gameObject.activeSelf)
                {
                    children.Add(c);
                    h.Add(c.GetInstanceID());
                }
            return h.ToHashCode();
        }

        void Layout()
        {
            laidOut = State(out List<RectTransform> children);
            int n = children.Count;
            if (!(transform is RectTransform self) || n == 0) return;
            Rect rect = self.rect;
            int countX, countY;
            if (constraint == Constraint.FixedColumnCount)
            {
                countX = constraintCount;
                countY = Mathf.CeilToInt(n / (float)countX);
            }
            else if (constraint == Constraint.FixedRowCount)
            {
                countY = constraintCount;
                countX = Mathf.CeilToInt(n / (float)countY);
            }
            else
            {
                countX = Math.Max(1, Mathf.FloorToInt((rect.width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                countY = Math.Max(1, Mathf.FloorToInt((rect.height - padding.vertical + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
            }
            int perLine = startAxis == Axis.Horizontal ? countX : countY;
            int cellsX = startAxis == Axis.Horizontal ? Mathf.Clamp(countX, 1, n) : Mathf.Clamp(countX, 1, Mathf.CeilToInt(n / (float)perLine));
            int cellsY = startAxis == Axis.Horizontal ? Mathf.Clamp(countY, 1, Mathf.CeilToInt(n / (float)perLine)) : Mathf.Clamp(countY, 1, n);
            float startX = Start(0, cellsX * cellSize.x + (cellsX - 1) * spacing.x, rect.width - padding.horizontal);
            float startY = Start(1, cellsY * cellSize.y + (cellsY - 1) * spacing.y, rect.height - padding.vertical);
            for (int i = 0; i < n; i++)
            {
                int x = startAxis == Axis.Horizontal ? i % perLine : i / perLine;
                int y = startAxis == Axis.Horizontal ? i / perLine : i % perLine;
                if ((int)startCorner % 2 == 1) x = cellsX - 1 - x;
                if ((int)startCorner / 2 == 1) y = cellsY - 1 - y;
                RectTransform c = children[i];
                // Unity also moves each child's anchors to the grid's top left and drives them
                // from its layout; this stub leaves anchors alone and sets localPosition directly.
                c.sizeDelta = cellSize;
                // Cells are placed from the rect's top left corner, each child at its pivot.
                c.localPosition = new Vector3(
                    rect.xMin + startX + (cellSize.x + spacing.x) * x + c.pivot.x * cellSize.x,
                    rect.yMax - startY - (cellSize.y + spacing.y) * y - (1 - c.pivot.y) * cellSize.y,
                    c.localPosition.z);
            }
        }

        /// <summary>Where the cells begin along an axis: after the padding, shifted by the alignment's share of the room left.</summary>
        float Start(int axis, float required, float available)
        {
            float share = axis == 0 ? (int)childAlignment % 3 * 0.5f : (int)childAlignment / 3 * 0.5f;
            return (axis == 0 ? padding.left : padding.top) + (available - required) * share;
        }
    }
}
