// Stand-in for UnityEngine.EventSystems: the EventSystem with Unity's touch input module and
// graphic raycaster folded in, the pointer event data, the handler interfaces and ExecuteEvents'
// rule (an event goes to the first object up the parents that handles it).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        /// <summary>The object the pointer is over (the raycast's hit).</summary>
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public bool IsPointerMoving() => delta.sqrMagnitude > 0;
    }

    /// <summary>
    /// The host places one in each scene. Each Update it turns Input's touch into pointer events:
    /// down on the hit object's first down handler up the parents (else its click handler), up
    /// there, click when let go over the same click handler, and begin-drag/drag/end-drag on the
    /// first drag handler once the touch has moved pixelDragThreshold pixels.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public int pixelDragThreshold = 10;
        [NonSerialized] PointerEventData pointer;

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.FirstOrDefault();
            }
        }

        void OnEnable() => systems.Add(this);

        void OnDisable()
        {
            systems.Remove(this);
            pointer = null;
        }

        /// <summary>True while the touch with this id is over a UI graphic that takes raycasts.</summary>
        public bool IsPointerOverGameObject(int pointerId) =>
            Input.touchCount > 0 && Input.GetTouch(0).fingerId == pointerId && Raycast(Input.GetTouch(0).position) != null;

        void Update()
        {
            if (current != this) return;
            if (Input.touchCount == 0)
            {
                if (pointer != null) Release(pointer);
                pointer = null;
                return;
            }
            Touch touch = Input.GetTouch(0);
            if (pointer == null) pointer = new PointerEventData(this) { pointerId = touch.fingerId, position = touch.position };
            PointerEventData e = pointer;
            e.delta = touch.position - e.position;
            e.position = touch.position;
            e.pointerEnter = Raycast(e.position);
            if (touch.phase == TouchPhase.Began) Press(e);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                Release(e);
                pointer = null;
            }
            else Drag(e);
        }

        static void Press(PointerEventData e)
        {
            e.eligibleForClick = true;
            e.delta = Vector2.zero;
            e.dragging = false;
            e.pressPosition = e.position;
            GameObject go = e.pointerEnter;
            e.pointerPress = Execute<IPointerDownHandler>(GetHandler<IPointerDownHandler>(go), e, (h, d) => h.OnPointerDown(d))
                ?? GetHandler<IPointerClickHandler>(go);
            e.rawPointerPress = go;
            e.pointerDrag = GetHandler<IDragHandler>(go);
        }

        static void Release(PointerEventData e)
        {
            Execute<IPointerUpHandler>(e.pointerPress, e, (h, d) => h.OnPointerUp(d));
            GameObject click = GetHandler<IPointerClickHandler>(e.pointerEnter);
            if (e.pointerPress != null && e.pointerPress == click && e.eligibleForClick)
                Execute<IPointerClickHandler>(e.pointerPress, e, (h, d) => h.OnPointerClick(d));
            if (e.pointerDrag != null && e.dragging)
                Execute<IEndDragHandler>(e.pointerDrag, e, (h, d) => h.OnEndDrag(d));
            e.pointerPress = e.rawPointerPress = e.pointerDrag = null;
            e.eligibleForClick = e.dragging = false;
        }

        void Drag(PointerEventData e)
        {
            if (!e.IsPointerMoving() || e.pointerDrag == null) return;
            if (!e.dragging && (e.pressPosition - e.position).sqrMagnitude >= pixelDragThreshold * pixelDragThreshold)
            {
                Execute<IBeginDragHandler>(e.pointerDrag, e, (h, d) => h.OnBeginDrag(d));
                e.dragging = true;
            }
            if (!e.dragging) return;
            if (e.pointerPress != e.pointerDrag)
            {
                // The press was on another object: it is let go, and no click follows.
                Execute<IPointerUpHandler>(e.pointerPress, e, (h, d) => h.OnPointerUp(d));
                e.eligibleForClick = false;
                e.pointerPress = e.rawPointerPress = null;
            }
            Execute<IDragHandler>(e.pointerDrag, e, (h, d) => h.OnDrag(d));
        }

        #region ExecuteEvents

        static T[] Handlers<T>(GameObject go) =>
            go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();

        /// <summary>The object itself or its first parent with an active handler of T.</summary>
        static GameObject GetHandler<T>(GameObject go)
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Length > 0) return t.gameObject;
            return null;
        }

        /// <summary>Calls every active handler of T on the object; returns it if there was one.</summary>
        static GameObject Execute<T>(GameObject go, PointerEventData e, Action<T, PointerEventData> call)
        {
            if (go == null || !go.activeInHierarchy) return null;
            T[] handlers = Handlers<T>(go);
            foreach (T h in handlers)
            {
                try { call(h, e); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
            return handlers.Length > 0 ? go : null;
        }

        #endregion

        #region raycast

        /// <summary>
        /// The top-most active Graphic with raycastTarget under the screen point: the higher canvas
        /// sortingOrder first (a nested canvas counts only with overrideSorting), then the later one
        /// in the hierarchy. A CanvasGroup that does not block raycasts hides its subtree (up to a
        /// nested canvas with overrideSorting, or a group with ignoreParentGroups).
        /// </summary>
        internal static GameObject Raycast(Vector2 screen)
        {
            GameObject best = null;
            int bestOrder = int.MinValue;
            Camera main = Camera.main;
            foreach (GameObject root in Engine.Roots().ToArray())
                Visit(root.transform, screen, main, null, 0, false, ref best, ref bestOrder);
            return best;
        }

        static void Visit(Transform t, Vector2 screen, Camera main, Canvas root, int order, bool blocked, ref GameObject best, ref int bestOrder)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf) return;
            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null && canvas.enabled && root == null)
            {
                root = canvas;
                order = canvas.sortingOrder;
            }
            else if (canvas != null && canvas.enabled && canvas.overrideSorting)
            {
                // A nested canvas that sorts itself also stands apart from its parents' groups.
                order = canvas.sortingOrder;
                blocked = false;
            }
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null && group.enabled) blocked = !group.blocksRaycasts || blocked && !group.ignoreParentGroups;
            Graphic g = go.GetComponent<Graphic>();
            if (root != null && !blocked && g != null && g.enabled && g.raycastTarget && order >= bestOrder
                && Hits(g.rectTransform, screen, root.worldCamera != null ? root.worldCamera : main))
            {
                best = go;
                bestOrder = order;
            }
            for (int i = 0; i < t.childCount; i++) Visit(t.GetChild(i), screen, main, root, order, blocked, ref best, ref bestOrder);
        }

        /// <summary>Whether the camera's ray through the screen point crosses the rect in its own plane.</summary>
        static bool Hits(RectTransform r, Vector2 screen, Camera cam)
        {
            if (r == null) return false;
            Vector3 scale = r.lossyScale;
            if (scale.x == 0 || scale.y == 0) return false;
            Vector3 origin = Camera.ScreenToWorld(cam, screen);
            Vector3 dir = cam != null ? cam.transform.forward : Vector3.forward;
            Vector3 normal = r.rotation * Vector3.forward;
            float along = Vector3.Dot(normal, dir);
            if (Mathf.Abs(along) < 1e-6f) return false;
            Vector3 hit = origin + dir * (Vector3.Dot(normal, r.position - origin) / along);
            return r.rect.Contains(r.InverseTransformPoint(hit));
        }

        #endregion
    }
}
