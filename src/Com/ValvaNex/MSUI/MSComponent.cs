/*
 * Shared base for MSUI animated elements. It guarantees a CanvasGroup and stores the origin scale,
 * position and alpha that subclasses capture in Awake. It also keeps one tweener per channel, so a
 * new tween can kill the one before it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace Com.ValvaNex.MSUI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class MSComponent : MonoBehaviour
    {
        public enum Direction
        {
            Center,
            Left,
            Right,
            Up,
            Down
        }

        [System.Flags]
        public enum ValueTypeFlag
        {
            /// <summary>
            /// Bits start at 2, so 0 means no effect. The inspector can combine several, and each
            /// is tested with a mask.
            /// </summary>
            SCALE = 1 << 1,
            MOVE = 1 << 2,
            FADE = 1 << 3,
            EVENT = 1 << 4,
        }

        #region PROPERTIES
        protected Vector3 originScale;
        protected Tweener scaleTweener;
        protected Vector3 originPosition;
        protected Tweener moveTweener;
        protected float originAlpha;
        protected Tweener fadeTweener;

        protected CanvasGroup canvasGroup;

        /// <summary>
        /// Write-only shortcut to the CanvasGroup's alpha; canvasGroup must be assigned first.
        /// </summary>
        protected float alpha
        {
            set
            {
                canvasGroup.alpha = value;
            }
        }
        #endregion //PROPERTIES

        [System.Serializable]
        protected class EventValue
        {
            [BoxGroup("EVENT")] public UnityEvent listener;
        }

        protected void SetOriginPosition(Vector3 position)
        {
            originPosition = position;
        }

        protected void DoEvent(EventValue value)
        {
            value.listener.Invoke();
        }
    }
}
