/*
 * Shows and hides a popup with configurable scale, move, fade and event effects plus a sound. An
 * optional background fades in once the popup is fully shown. Show and Hide register or unregister
 * the popup with MSPopupManager, lock both the global MSUISystem.interactable flag and the local
 * excutable flag, and start the enabled effects. They then schedule OnEnd after the longest delay
 * plus duration among those effects. OnEnd unlocks both flags and, only if the popup is now shown,
 * fades the background to full opacity. Awake collapses the popup to zero scale, so it stays
 * hidden until Show.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace Com.ValvaNex.MSUI
{
    public class MSPopup : MSComponent
    {
        #region PROPERTIES
        [SerializeField]
        private CanvasGroup background = null;
        private Tweener backgroundFadeTweener;

        /// <summary>
        /// Set by Show and Hide before OnEnd runs; OnEnd reads it to decide whether to fade the
        /// background in.
        /// </summary>
        private bool isShow = false;

        /// <summary>
        /// Show returns at once unless this is enabled; Hide needs canHide in the same way.
        /// </summary>
        [ToggleGroup("canShow", "SHOW")] [SerializeField] private bool canShow;

        [ToggleGroup("canShow", "SHOW")] [LabelText("Audio Clip")] [SerializeField] private AudioClip showAudioClip;
        [ToggleGroup("canShow", "SHOW")] [LabelText("Audio Volume")] [Range(0.0f, 1.0f)] [SerializeField] private float showAudioVolume = 1.0f;

        [ToggleGroup("canShow", "SHOW")] [EnumToggleButtons][HideLabel] [SerializeField] ValueTypeFlag showValueTypeFlag;

        /// <summary>
        /// Odin's ShowIf and EnableIf find these by name string, so the SHOW and HIDE settings
        /// panels depend on these exact names.
        /// </summary>
        private bool canShowScale
        {
            get { return ((showValueTypeFlag & ValueTypeFlag.SCALE) == ValueTypeFlag.SCALE); }
        }

        private bool canShowMove
        {
            get { return ((showValueTypeFlag & ValueTypeFlag.MOVE) == ValueTypeFlag.MOVE); }
        }

        private bool canShowFade
        {
            get { return ((showValueTypeFlag & ValueTypeFlag.FADE) == ValueTypeFlag.FADE); }
        }

        private bool canShowEvent
        {
            get { return ((showValueTypeFlag & ValueTypeFlag.EVENT) == ValueTypeFlag.EVENT); }
        }

        [ToggleGroup("canShow", "SHOW")] [HideLabel] [ShowIf("canShowScale", true)] [EnableIf("canShowScale")] [SerializeField] private ScaleValue showScaleValue;
        [Serializable]
        class ScaleValue
        {
            [BoxGroup("SCALE")] public float delay;
            [BoxGroup("SCALE")] public Ease ease;
            [BoxGroup("SCALE")] public float duration = 0.5f;
        }
        [ToggleGroup("canShow", "SHOW")] [HideLabel] [ShowIf("canShowMove", true)] [EnableIf("canShowMove")] [SerializeField] private MoveValue showMoveValue;
        [Serializable]
        class MoveValue
        {
            /// <summary>
            /// Direction the popup travels. On show it enters moving this way from one canvas size
            /// off; on hide it leaves moving this way. Center applies no offset.
            /// </summary>
            [BoxGroup("MOVE DIRECTION")] public Direction direction;
            [BoxGroup("MOVE DIRECTION")] public float delay;
            [BoxGroup("MOVE DIRECTION")] public Ease ease;
            [BoxGroup("MOVE DIRECTION")] public float duration = 0.5f;
        }
        [ToggleGroup("canShow", "SHOW")] [HideLabel] [ShowIf("canShowFade", true)] [EnableIf("canShowFade")] [SerializeField] private FadeValue showFadeValue;
        [Serializable]
        class FadeValue
        {
            [BoxGroup("FADE")] public float delay;
            [BoxGroup("FADE")] public Ease ease;
            [BoxGroup("FADE")] public float duration = 0.5f;
        }

        [ToggleGroup("canShow", "SHOW")] [HideLabel] [ShowIf("canShowEvent", true)] [EnableIf("canShowEvent")] [SerializeField] private EventValue showEventValue;

        [ToggleGroup("canHide", "HIDE")] [SerializeField] private bool canHide;

        [ToggleGroup("canHide", "HIDE")] [LabelText("Audio Clip")] [SerializeField] private AudioClip hideAudioClip;
        [ToggleGroup("canHide", "HIDE")] [LabelText("Audio Volume")] [Range(0.0f, 1.0f)] [SerializeField] private float hideAudioVolume = 1.0f;

        [ToggleGroup("canHide", "HIDE")] [EnumToggleButtons][HideLabel] public ValueTypeFlag hideValueTypeFlag;

        private bool canHideScale
        {
            get { return ((hideValueTypeFlag & ValueTypeFlag.SCALE) == ValueTypeFlag.SCALE); }
        }

        private bool canHideMove
        {
            get { return ((hideValueTypeFlag & ValueTypeFlag.MOVE) == ValueTypeFlag.MOVE); }
        }

        private bool canHideFade
        {
            get { return ((hideValueTypeFlag & ValueTypeFlag.FADE) == ValueTypeFlag.FADE); }
        }

        private bool canHideEvent
        {
            get { return ((hideValueTypeFlag & ValueTypeFlag.EVENT) == ValueTypeFlag.EVENT); }
        }

        [ToggleGroup("canHide", "HIDE")] [HideLabel] [ShowIf("canHideScale", true)] [EnableIf("canHideScale")] [SerializeField] private ScaleValue hideScaleValue;

        [ToggleGroup("canHide", "HIDE")] [HideLabel] [ShowIf("canHideMove", true)] [EnableIf("canHideMove")] [SerializeField] private MoveValue hideMoveValue;

        [ToggleGroup("canHide", "HIDE")] [HideLabel] [ShowIf("canHideFade", true)] [EnableIf("canHideFade")] [SerializeField] private FadeValue hideFadeValue;

        [ToggleGroup("canHide", "HIDE")] [HideLabel] [ShowIf("canHideEvent", true)] [EnableIf("canHideEvent")] [SerializeField] private EventValue hideEventValue;

        /// <summary>
        /// False from the start of Show or Hide until OnEnd, so calls made during a transition are
        /// dropped, not queued.
        /// </summary>
        private bool excutable = true;
        #endregion //PROPERTIES

        /// <summary>
        /// Invoked after the state is updated and before any animation starts.
        /// </summary>
        public Action<MSPopup> onShow;
        public Action<MSPopup> onHide;

        #region INITIALIZE METHODS
        /// <summary>
        /// The origin values are recorded first, because setting the scale to zero afterwards would
        /// otherwise be captured as the origin. The background also starts invisible.
        /// </summary>
        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            originScale = transform.localScale;
            originPosition = transform.localPosition;
            originAlpha = canvasGroup.alpha;
            transform.localScale = Vector3.zero;
            if (background) background.alpha = 0.0f;
        }
        #endregion //INITIALIZE METHODS

        #region PUBLIC METHODS
        public void Show(bool instant = false)
        {
            // Ignored while a transition runs, when showing is disabled, or when the manager
            // already lists this popup, so a second Show on an open popup does nothing.
            if (excutable == false || canShow == false || MSPopupManager.Contains(this))
                return;

            MSPopupManager.Add(this);

            isShow = true;
            excutable = false;
            MSUISystem.interactable = false;

            if (onShow != null) onShow(this);

            // Instant mode skips tweens and sound. It snaps to full scale, local position zero and
            // full alpha, then calls OnEnd directly.
            if (instant)
            {
                transform.localScale = Vector3.one;
                transform.localPosition = Vector3.zero;
                alpha = 1.0f;

                OnEnd();
            }
            else
            {
                // endDuration tracks the latest finish time. Scale at 0.5 s plus 0 s delay and
                // fade at 0.3 s plus 0.4 s delay give 0.7 s, so OnEnd runs after 0.7 s.
                float endDuration = 0.0f;

                if (canShowScale)
                {
                    DoSimpleScale(showScaleValue, true);
                    endDuration = GetEndDuration(endDuration, showScaleValue.duration + showScaleValue.delay);
                }
                else
                {
                    transform.localScale = Vector3.one;
                }
                if (canShowMove)
                {
                    // to is false, so the popup starts one canvas width or height away, on the
                    // side opposite its direction, and moves to local zero.
                    DoSimpleMove(showMoveValue, false);
                    endDuration = GetEndDuration(endDuration, showMoveValue.duration + showMoveValue.delay);
                }
                else
                {
                    transform.localPosition = Vector3.zero;
                }
                if (canShowFade)
                {
                    DoSimpleFade(showFadeValue, true);
                    endDuration = GetEndDuration(endDuration, showFadeValue.duration + showFadeValue.delay);
                }
                else
                {
                    alpha = 1f;
                }
                if (canShowEvent)
                {
                    DoEvent(showEventValue);
                }

                MSSFXAudioSource.instance.Play(showAudioClip, showAudioVolume);

                // With no animated effect enabled, or with all durations and delays zero, OnEnd
                // runs at once instead of through Invoke.
                if (endDuration == 0.0f)
                    OnEnd();
                else
                    Invoke("OnEnd", endDuration);
            }
        }

        public void Hide(bool instant = false)
        {
            // Only a popup the manager currently lists can hide. This check also rejects a Hide
            // before any Show, and a Hide during a transition.
            if (excutable == false || canHide == false || MSPopupManager.Contains(this) == false)
                return;

            MSPopupManager.Remove(this);

            isShow = false;

            // The background is cleared at once. Any fade-in still running is killed, so it cannot
            // bring the background back during the hide.
            if(background)
            {
                if (backgroundFadeTweener != null) backgroundFadeTweener.Kill();
                background.alpha = 0.0f;
            }

            MSUISystem.interactable = false;
            excutable = false;

            if (onHide != null) onHide(this);

            if (instant)
            {
                // Instant hide only collapses the scale to zero; position and alpha stay as they
                // are.
                transform.localScale = Vector3.zero;

                OnEnd();
            }
            else
            {
                float endDuration = 0.0f;

                if (canHideScale)
                {
                    DoSimpleScale(hideScaleValue, false);
                    endDuration = GetEndDuration(endDuration, hideScaleValue.duration + hideScaleValue.delay);
                }
                else
                {
                    transform.localScale = Vector3.one;
                }
                if (canHideMove)
                {
                    // to is true, so the popup moves from local zero to one canvas size away in
                    // the chosen direction.
                    DoSimpleMove(hideMoveValue, true);
                    endDuration = GetEndDuration(endDuration, hideMoveValue.duration + hideMoveValue.delay);
                }
                else
                {
                    transform.localPosition = Vector3.zero;
                }
                if (canHideFade)
                {
                    DoSimpleFade(hideFadeValue, false);
                    endDuration = GetEndDuration(endDuration, hideFadeValue.duration + hideFadeValue.delay);
                }
                else
                {
                    alpha = 1f;
                }
                if (canHideEvent)
                {
                    DoEvent(hideEventValue);
                }

                MSSFXAudioSource.instance.Play(hideAudioClip, hideAudioVolume);

                if (endDuration == 0.0f)
                    OnEnd();
                else
                    Invoke("OnEnd", endDuration);
            }
        }
        #endregion //PUBLIC METHODS

        #region PRIVATE METHODS
        /// <summary>
        /// Reached through Invoke by name, or called directly for instant and zero-length
        /// transitions. It is the only place that clears the locks Show and Hide set.
        /// </summary>
        private void OnEnd()
        {
            if (background)
            {
                if (backgroundFadeTweener != null) backgroundFadeTweener.Kill();

                if (isShow)
                    backgroundFadeTweener = background.DOFade(1.0f, 0.2f);
            }

            MSUISystem.interactable = true;
            excutable = true;
        }

        /// <summary>
        /// Showing forces the scale to zero and grows it to one; hiding shrinks from the current
        /// scale to zero.
        /// </summary>
        private void DoSimpleScale(ScaleValue value, bool sizeUp)
        {
            if (scaleTweener != null) scaleTweener.Kill();
            Vector3 scale;
            if (sizeUp)
            {
                transform.localScale = Vector3.zero; scale = Vector3.one;
            }
            else
            {
                scale = Vector3.zero;
            }
            scaleTweener = transform.DOScale(scale, value.duration).SetDelay(value.delay).SetEase(value.ease);
        }

        private void DoSimpleMove(MoveValue value, bool to)
        {
            if (moveTweener != null) moveTweener.Kill();
            Vector3 prePosition;
            Vector3 endPosition;
            if (value.direction == Direction.Center)
            {
                prePosition = Vector3.zero;
                endPosition = Vector3.zero;
            }
            else if (to)
            {
                prePosition = Vector3.zero;
                endPosition = GetPositionAtDirection(value.direction, to);
            }
            else
            {
                prePosition = GetPositionAtDirection(value.direction, to);
                endPosition = Vector3.zero;
            }
            transform.localPosition = prePosition;
            moveTweener = transform.DOLocalMove(endPosition, value.duration).SetDelay(value.delay).SetEase(value.ease);
        }

        private void DoSimpleFade(FadeValue value, bool fadeIn)
        {
            if (fadeTweener != null) fadeTweener.Kill();
            if (fadeIn)
                alpha = 0.0f;
            else
                alpha = 1.0f;
            // Convert.ToSingle turns true into 1 and false into 0, so fade-in runs from 0 to 1 and
            // fade-out from 1 to 0.
            fadeTweener = canvasGroup.DOFade(System.Convert.ToSingle(fadeIn), value.duration).SetDelay(value.delay).SetEase(value.ease);
        }

        /// <summary>
        /// Returns the larger of the two times; on equal values it keeps the old one.
        /// </summary>
        private float GetEndDuration(float oldDuration, float newDuration)
        {
            if (oldDuration < newDuration)
                return newDuration;
            return oldDuration;
        }

        /// <summary>
        /// Offsets are sized by the RectTransform of the nearest Canvas found from this object
        /// upward. With a 1920x1080 canvas, Left with to true gives (-1920,0,0) and Left with to
        /// false gives (1920,0,0). Entering from the right and leaving to the left therefore both
        /// move leftward.
        /// </summary>
        private Vector3 GetPositionAtDirection(Direction direction, bool to)
        {
            Vector3 position = Vector3.zero;
            RectTransform rectTransform = transform.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
            // Center, and any value not listed, leaves the zero vector set above.
            switch (direction)
            {
                case Direction.Left:
                    if (to)
                        position = new Vector3(-rectTransform.rect.width, 0.0f, 0.0f);
                    else
                        position = new Vector3(rectTransform.rect.width, 0.0f, 0.0f);
                    break;
                case Direction.Right:
                    if (to)
                        position = new Vector3(rectTransform.rect.width, 0.0f, 0.0f);
                    else
                        position = new Vector3(-rectTransform.rect.width, 0.0f, 0.0f);
                    break;
                case Direction.Up:
                    if (to)
                        position = new Vector3(0.0f, rectTransform.rect.height, 0.0f);
                    else
                        position = new Vector3(0.0f, -rectTransform.rect.height, 0.0f);
                    break;
                case Direction.Down:
                    if (to)
                        position = new Vector3(0.0f, -rectTransform.rect.height, 0.0f);
                    else
                        position = new Vector3(0.0f, rectTransform.rect.height, 0.0f);
                    break;
            }

            return position;
        }
        #endregion //PRIVATE METHODS
    }
}
