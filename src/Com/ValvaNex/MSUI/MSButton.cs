/*
 * Turns pointer presses on a UI element into visual and audio feedback. On either the press or the
 * release, chosen by type, it runs the scale, move, fade and event effects enabled in
 * valueTypeFlag, calls onTrigger and plays a sound. It may then lock itself for interactableDelay
 * seconds. Awake records the starting scale, position and canvas alpha, and each effect snaps back
 * to those values before tweening, so repeated presses restart from the same pose instead of
 * stacking. Presses are ignored while MSUISystem.interactable is false, which MSPopup sets during
 * its transitions, or while this button's own interactable flag is false.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;

namespace Com.ValvaNex.MSUI
{
    public class MSButton : MSComponent, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Selects whether effects fire in DoDown (pointer press) or DoUp (pointer release); a
        /// button reacts on only one of the two.
        /// </summary>
        public enum Type
        {
            DOWN,
            UP
        }

        /// <summary>
        /// Seconds the button stays locked after firing; zero or less means no lock.
        /// </summary>
        [SerializeField]
        private float interactableDelay;

        [SerializeField]
        private Image targetImage = null;

        /// <summary>
        /// Local gate checked by DoDown and DoUp. The post-press lock clears it, and OnInteractEnd
        /// or SetInteractable restores it.
        /// </summary>
        [SerializeField]
        private bool interactable = true;
        [SerializeField]
        private Color originColor = Color.white;
        [SerializeField]
        private Color disabledColor = Color.white;

        [SerializeField]
        private AudioClip audioClip = null;

        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float audioVolume = 1.0f;

        /// <summary>
        /// Called after the effects start and before the sound, with this button and the type that
        /// fired. It may call SetInteractable, and the lock that follows respects the state it
        /// leaves.
        /// </summary>
        public Action<MSButton, Type> onTrigger;

        [HideLabel]
        [SerializeField]
        private Type type;

        [EnumToggleButtons]
        [HideLabel]
        [SerializeField]
        ValueTypeFlag valueTypeFlag;

        /// <summary>
        /// Odin's ShowIf and EnableIf attributes find these properties by their name strings, so
        /// renaming one hides its settings in the inspector.
        /// </summary>
        private bool canScale
        {
            get { return ((valueTypeFlag & ValueTypeFlag.SCALE) == ValueTypeFlag.SCALE); }
        }

        private bool canMove
        {
            get { return ((valueTypeFlag & ValueTypeFlag.MOVE) == ValueTypeFlag.MOVE); }
        }

        private bool canFade
        {
            get { return ((valueTypeFlag & ValueTypeFlag.FADE) == ValueTypeFlag.FADE); }
        }

        private bool canEvent
        {
            get { return ((valueTypeFlag & ValueTypeFlag.EVENT) == ValueTypeFlag.EVENT); }
        }

        [HideLabel][ShowIf("canScale", true)][EnableIf("canScale")] [SerializeField] ScaleValue scaleValue;
        /// <summary>
        /// Scale tween settings. With relative set, scale is an offset added to the recorded scale;
        /// otherwise it is the absolute target.
        /// </summary>
        [Serializable]
        class ScaleValue
        {
            [BoxGroup("SCALE")] public Vector3 scale;
            [BoxGroup("SCALE")] public float delay;
            [BoxGroup("SCALE")] public Ease ease;
            [BoxGroup("SCALE")] public bool relative = true;
            [BoxGroup("SCALE")] public float duration = 0.2f;
            [BoxGroup("SCALE")][HideInInspector] public bool canLoop = true;
            [BoxGroup("SCALE")][ShowIf("canLoop", true)] public int loop = 1;
            [BoxGroup("SCALE")][ShowIf("canLoop", true)] public LoopType loopType = LoopType.Yoyo;
        }
        [HideLabel][ShowIf("canMove", true)][EnableIf("canMove")] [SerializeField] MoveValue moveValue;
        [Serializable]
        class MoveValue
        {
            [BoxGroup("MOVE")] public Vector3 position;
            [BoxGroup("MOVE")] public float delay;
            [BoxGroup("MOVE")] public Ease ease;
            [BoxGroup("MOVE")] public bool relative = true;
            [BoxGroup("MOVE")] public float duration = 0.5f;
            [BoxGroup("MOVE")][HideInInspector] public bool canLoop = true;
            [BoxGroup("MOVE")][ShowIf("canLoop", true)] public int loop = 1;
            [BoxGroup("MOVE")][ShowIf("canLoop", true)] public LoopType loopType = LoopType.Yoyo;
        }
        [HideLabel][ShowIf("canFade", true)][EnableIf("canFade")] [SerializeField] FadeValue fadeValue;
        [Serializable]
        class FadeValue
        {
            [BoxGroup("FADE")] public float delay;
            [BoxGroup("FADE")] public Ease ease;
            [BoxGroup("FADE")] [Range(0.0f, 1.0f)] public float alpha = 1.0f;
            [BoxGroup("FADE")] public float duration = 0.5f;
            [BoxGroup("FADE")] public int loop = 1;
            [BoxGroup("FADE")] public LoopType loopType = LoopType.Yoyo;
        }

        [HideLabel] [ShowIf("canEvent", true)] [EnableIf("canEvent")] [SerializeField] private EventValue eventValue;

        /// <summary>
        /// Must run before any press is handled. It reads the CanvasGroup the base class requires,
        /// because DoFade and originAlpha depend on it.
        /// </summary>
        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            originScale = transform.localScale;
            originPosition = transform.localPosition;
            originAlpha = canvasGroup.alpha;
        }

        /// <summary>
        /// Invoked by name from DoDown and DoUp, so the strings there must match this method's
        /// name.
        /// </summary>
        private void OnInteractEnd()
        {
            interactable = true;
        }

        public void OnPointerDown(PointerEventData data)
        {
            DoDown();
        }

        public void OnPointerUp(PointerEventData data)
        {
            DoUp();
        }

        public void SetInteractable(bool interactable)
        {
            // A pending press-delay unlock would override the state set here.
            CancelInvoke("OnInteractEnd");
            this.interactable = interactable;

            if(targetImage)
            {
                if(interactable)
                {
                    targetImage.color = originColor;
                }
                else
                {
                    targetImage.color = disabledColor;
                }
            }
        }

        private void DoDown()
        {
            if (MSUISystem.interactable == false)
                return;

            if (interactable == false)
                return;

            // Only DOWN buttons act on press. Effects start in the fixed order scale, move, fade,
            // event, each only if its flag is set.
            if (type == Type.DOWN)
            {
                if (canScale)
                    DoScale(scaleValue);
                if (canMove)
                    DoMove(moveValue);
                if (canFade)
                    DoFade(fadeValue);
                if (canEvent)
                    DoEvent(eventValue);

                if (onTrigger != null) onTrigger(this, type);

                MSSFXAudioSource.instance.Play(audioClip, audioVolume);

                // A positive interactableDelay locks this button until OnInteractEnd runs; zero or
                // negative leaves it usable at once, and a button that onTrigger disabled stays so.
                if (0.0f < interactableDelay && interactable)
                {
                    interactable = false;
                    Invoke("OnInteractEnd", interactableDelay);
                }
            }
        }

        /// <summary>
        /// Mirror of DoDown for release, acting only when type is UP.
        /// </summary>
        private void DoUp()
        {
            if (MSUISystem.interactable == false)
                return;

            if (interactable == false)
                return;

            if (type == Type.UP)
            {
                if (canScale)
                    DoScale(scaleValue);
                if (canMove)
                    DoMove(moveValue);
                if (canFade)
                    DoFade(fadeValue);
                if (canEvent)
                    DoEvent(eventValue);

                if (onTrigger != null) onTrigger(this, type);

                MSSFXAudioSource.instance.Play(audioClip, audioVolume);

                if (0.0f < interactableDelay && interactable)
                {
                    interactable = false;
                    Invoke("OnInteractEnd", interactableDelay);
                }
            }
        }

        /// <summary>
        /// Kills a running scale tween and snaps back to the recorded scale, so a second press
        /// restarts the effect. Example: origin (1,1,1) with scale (0.2,0.2,0) and relative set
        /// gives a target of (1.2,1.2,1). Loop 1 becomes 2 loops, which with Yoyo grows to the
        /// target and comes back.
        /// </summary>
        private void DoScale(ScaleValue value)
        {
            if (scaleTweener != null) scaleTweener.Kill();
            transform.localScale = originScale;
            Vector3 scale = value.scale;
            if (value.relative)
                scale += originScale;
            // canLoop is hidden in the inspector and defaults to true; when it is false, 0 is
            // passed as the loop count.
            int loop = 0;
            if (value.canLoop)
                loop = value.loop * 2;
            scaleTweener = transform.DOScale(scale, value.duration).SetDelay(value.delay).SetEase(value.ease).SetLoops(loop, value.loopType);
        }

        /// <summary>
        /// Same scheme as DoScale, applied to local position. A relative (0,10,0) from origin
        /// (50,0,0) targets (50,10,0), and the configured loop count is doubled so a Yoyo returns
        /// to the start.
        /// </summary>
        private void DoMove(MoveValue value)
        {
            if (moveTweener != null) moveTweener.Kill();
            transform.localPosition = originPosition;
            Vector3 position = value.position;
            if (value.relative)
                position += originPosition;
            int loop = 0;
            if (value.canLoop)
                loop = value.loop * 2;
            moveTweener = transform.DOLocalMove(position, value.duration).SetDelay(value.delay).SetEase(value.ease).SetLoops(loop, value.loopType);
        }

        /// <summary>
        /// Fades the canvas group from the recorded alpha to value.alpha. FadeValue has no canLoop,
        /// so the loop count is always doubled: loop 1 gives 2 Yoyo loops that end back at
        /// originAlpha.
        /// </summary>
        private void DoFade(FadeValue value)
        {
            if (fadeTweener != null) fadeTweener.Kill();
            canvasGroup.alpha = originAlpha;
            fadeTweener = canvasGroup.DOFade(value.alpha, value.duration).SetDelay(value.delay).SetEase(value.ease).SetLoops(value.loop * 2, value.loopType);
        }
    }
}
