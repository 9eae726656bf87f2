// Stand-in for UnityEngine.UI.ScrollRect: a view (the viewport) onto a larger content rect. The
// normalized positions move the content (0 = left or bottom edges aligned, 1 = right or top), and
// dragging moves it with the finger, held inside the content's edges (no elasticity or inertia).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;

        [NonSerialized] bool dragging;
        [NonSerialized] Vector3 dragPointer, dragContent;

        RectTransform View => viewport != null ? viewport : (RectTransform)transform;

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(0, value); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(1, value); }

        /// <summary>The content's lower corner and how much of it the view hides, along an axis of the view's space.</summary>
        void Measure(int axis, out float viewMin, out float contentMin, out float hidden)
        {
            RectTransform view = View;
            Rect v = view.rect, c = content.rect;
            Vector3 a = view.InverseTransformPoint(content.TransformPoint(new Vector3(c.xMin, c.yMin)));
            Vector3 b = view.InverseTransformPoint(content.TransformPoint(new Vector3(c.xMax, c.yMax)));
            viewMin = axis == 0 ? v.xMin : v.yMin;
            contentMin = Math.Min(a[axis], b[axis]);
            hidden = Math.Abs(b[axis] - a[axis]) - (axis == 0 ? v.width : v.height);
        }

        float GetNormalized(int axis)
        {
            Measure(axis, out float viewMin, out float contentMin, out float hidden);
            if (hidden <= 0.001f) return viewMin > contentMin ? 1 : 0;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalized(int axis, float value)
        {
            Measure(axis, out float viewMin, out float contentMin, out float hidden);
            Vector3 p = View.InverseTransformPoint(content.position);
            p[axis] += viewMin - value * hidden - contentMin;
            content.position = View.TransformPoint(p);
        }

        Vector3 Pointer(Vector2 screen) => View.InverseTransformPoint(Camera.ScreenToWorld(Camera.main, screen));

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Unity starts a drag only for the left button; this stub starts one for any pointer
            // event.
            if (!IsActive() || content == null) return;
            dragging = true;
            dragPointer = Pointer(eventData.position);
            dragContent = View.InverseTransformPoint(content.position);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive()) return;
            Vector3 p = dragContent;
            Vector3 d = Pointer(eventData.position) - dragPointer;
            for (int axis = 0; axis < 2; axis++)
            {
                Measure(axis, out _, out _, out float hidden);
                if ((axis == 0 ? horizontal : vertical) && hidden > 0) p[axis] += d[axis];
            }
            content.position = View.TransformPoint(p);
            for (int axis = 0; axis < 2; axis++)
            {
                float n = GetNormalized(axis);
                if (n < 0 || n > 1) SetNormalized(axis, Mathf.Clamp01(n));
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;
    }
}
