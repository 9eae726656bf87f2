// Stand-in for UnityEngine.Input as on an Android phone: one touch (fingerId 0) and the mouse that
// Unity mirrors from it, and the Back key as KeyCode.Escape. The host feeds it frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Queue<(TouchPhase phase, Vector2 position)> queued = new Queue<(TouchPhase, Vector2)>();
        static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static Touch touch;
        static bool touching;
        static Vector2 lastPosition;

        static Input()
        {
            Engine.earlyUpdate.Add(NextFrame);
            Engine.onReset.Add(Clear);
        }

        /// <summary>
        /// The host's: the touch's state for one coming frame. Each call is taken by one frame, in
        /// order; with none left a held touch stays Stationary, and after Ended it is gone.
        /// </summary>
        public static void SimulateTouch(TouchPhase phase, Vector2 screenPosition) => queued.Enqueue((phase, screenPosition));

        /// <summary>The host's: the key is released during the next frame (Android's Back is Escape).</summary>
        public static void SimulateKeyUp(KeyCode key) => queuedKeys.Add(key);

        static void Clear()
        {
            queued.Clear();
            queuedKeys.Clear();
            keysUp.Clear();
            touching = false;
            lastPosition = Vector2.zero;
        }

        static void NextFrame()
        {
            keysUp.Clear();
            keysUp.UnionWith(queuedKeys);
            queuedKeys.Clear();
            if (touching && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)) touching = false;
            if (queued.Count > 0)
            {
                var (phase, position) = queued.Dequeue();
                bool began = phase == TouchPhase.Began || !touching;
                touch = new Touch { fingerId = 0, phase = phase, position = position, deltaPosition = began ? Vector2.zero : position - lastPosition };
                touching = true;
                lastPosition = position;
            }
            else if (touching)
            {
                touch.phase = TouchPhase.Stationary;
                touch.deltaPosition = Vector2.zero;
            }
        }

        public static int touchCount => touching ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            if (!touching || index != 0) throw new System.ArgumentException("Index out of bounds.");
            return touch;
        }

        /// <summary>Where the last touch was (Unity leaves the mirrored mouse there after the finger lifts).</summary>
        public static Vector3 mousePosition => lastPosition;

        public static bool GetMouseButton(int button) => button == 0 && touching && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
        public static bool GetMouseButtonUp(int button) => button == 0 && touching && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);

        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }
}
