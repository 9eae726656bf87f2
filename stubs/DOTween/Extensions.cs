// Stand-in for DOTween's extension methods (DG.Tweening): the settings (ease, delay, loops,
// OnComplete, sequence building), the controls (Kill, IsPlaying, IsActive) and the shortcuts that
// tween a Transform, RectTransform, CanvasGroup, Graphic or ScrollRect from its value when the tween
// starts.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// These setters throw on a null tween and change even a killed tween. DOTween returns such
        /// a tween unchanged. It also ignores SetDelay and SetLoops once a tween has started, while
        /// this stub applies them at any time.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>-1 loops for ever; 0 plays once.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.duration, t);
            return s;
        }

        /// <summary>Starts the tween with the last one appended or joined.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.lastAt, t);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Insert(s.duration, new CallbackTween(callback));
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good; with complete, first sends it to its end (not for endless loops).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            // A tween inside a sequence is killed here too, so the sequence then skips it. DOTween
            // refuses to kill a nested tween and leaves it to its sequence.
            if (t == null || !t.active) return;
            if (complete && t.loops >= 0 && !t.complete) t.Goto(t.Full);
            t.active = false;
        }

        /// <summary>True while the tween is alive, not paused and not complete (its delay counts as playing).</summary>
        public static bool IsPlaying(this Tween t) => t.active && t.playing && !t.complete;

        /// <summary>True until the tween is killed, paused or not.</summary>
        public static bool IsActive(this Tween t) => t != null && t.active;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Tweener.To(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            Tweener.To(target, () => target.position.x, x => target.position = With(target.position, 0, x), endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Tweener.To(target, () => target.position.y, y => target.position = With(target.position, 1, y), endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Tweener.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Tweener.To(target, () => target.localPosition.x, x => target.localPosition = With(target.localPosition, 0, x), endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Tweener.To(target, () => target.localPosition.y, y => target.localPosition = With(target.localPosition, 1, y), endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, false, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, true, endValue, duration, mode);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Tweener.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        static Vector3 With(Vector3 v, int axis, float value)
        {
            v[axis] = value;
            return v;
        }

        /// <summary>Tweens the Euler angles; in Fast mode each angle turns by less than half a turn.</summary>
        static Tweener Rotate(Transform target, bool local, Vector3 end, float duration, RotateMode mode) =>
            new Tweener(target, duration, () =>
            {
                Vector3 s = local ? target.localEulerAngles : target.eulerAngles;
                Vector3 e = end;
                if (mode == RotateMode.Fast)
                    for (int i = 0; i < 3; i++)
                    {
                        float d = (e[i] - s[i]) % 360;
                        e[i] = s[i] + (d > 180 ? d - 360 : d < -180 ? d + 360 : d);
                    }
                return f =>
                {
                    Vector3 v = Vector3.LerpUnclamped(s, e, f);
                    if (local) target.localEulerAngles = v;
                    else target.eulerAngles = v;
                };
            });
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Tweener.To(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            Tweener.To(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Tweener.To(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Tweener.To(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration) =>
            Tweener.To(target, () => target.horizontalNormalizedPosition, p => target.horizontalNormalizedPosition = p, endValue, duration);

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration) =>
            Tweener.To(target, () => target.verticalNormalizedPosition, p => target.verticalNormalizedPosition = p, endValue, duration);
    }
}
