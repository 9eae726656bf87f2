// Stand-in for DOTween Pro's components (DG.Tweening): ABSAnimationComponent, DOTweenAnimation and
// DOTweenPath, configured by their prefab's fields. The tween is made when the component starts
// (if autoPlay) or on the first DOPlay/DORestart, from its target's values at that moment.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        /// <summary>-1 loops for ever.</summary>
        public int loops = 1;
        public LoopType loopType;
        public bool autoPlay = true;
        /// <summary>Whether the tween is dropped when complete; a later DOPlay or DORestart makes a new one.</summary>
        public bool autoKill = true;
        public bool hasOnPlay;

        [NonSerialized] Tween tween;

        /// <summary>Makes the component's tween (its shortcut or path), not yet configured.</summary>
        internal abstract Tweener CreateTween();

        void Start()
        {
            if (autoPlay && tween == null) DOPlay();
        }

        /// <summary>Plays the tween, making it if there is none (or it was killed); resumes it if paused.</summary>
        public virtual void DOPlay()
        {
            if (tween == null || !tween.active) Create();
            else if (tween.playing) return;
            Play();
        }

        public virtual void DOPause()
        {
            if (tween != null) tween.playing = false;
        }

        /// <summary>Replays the tween from its start values; fromHere (or no live tween) makes it anew
        /// from the target's current values and the end values the fields hold now.</summary>
        public virtual void DORestart(bool fromHere = false)
        {
            if (fromHere || tween == null || !tween.active) Create();
            else tween.Rewind();
            Play();
        }

        void Create()
        {
            tween?.Kill();
            Tweener t = CreateTween().SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType);
            t.autoKill = autoKill;
            tween = t;
        }

        void Play()
        {
            tween.playing = true;
        }
    }

    public enum DOTweenAnimationType { LocalMove, LocalRotate, Scale, Fade }

    /// <summary>One tween of its target (a component; its own Transform or Graphic/CanvasGroup when
    /// unset) to an end value.</summary>
    public class DOTweenAnimation : ABSAnimationComponent
    {
        public Component target;
        public DOTweenAnimationType animationType;
        /// <summary>End of LocalMove (position) and of LocalRotate (Euler angles).</summary>
        public Vector3 endValueV3;
        /// <summary>End of Scale (uniform) and Fade (alpha).</summary>
        public float endValueFloat;
        public RotateMode optionalRotationMode;

        internal override Tweener CreateTween()
        {
            Transform t = target != null ? target.transform : transform;
            switch (animationType)
            {
                case DOTweenAnimationType.LocalMove: return t.DOLocalMove(endValueV3, duration);
                case DOTweenAnimationType.LocalRotate: return t.DOLocalRotate(endValueV3, duration, optionalRotationMode);
                case DOTweenAnimationType.Scale: return t.DOScale(endValueFloat, duration);
                default:
                    CanvasGroup cg = target as CanvasGroup;
                    Graphic g = target as Graphic;
                    if (cg == null && g == null)
                    {
                        cg = GetComponent<CanvasGroup>();
                        g = GetComponent<Graphic>();
                    }
                    return cg != null ? cg.DOFade(endValueFloat, duration)
                        : Tweener.To(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), endValueFloat, duration);
            }
        }
    }

    /// <summary>Moves its transform from where it is when the tween starts through the waypoints, in
    /// straight lines at an even speed.</summary>
    public class DOTweenPath : ABSAnimationComponent
    {
        public List<Vector3> wps = new List<Vector3>();
        /// <summary>Waypoints are local positions.</summary>
        public bool isLocal;

        internal override Tweener CreateTween()
        {
            Transform t = transform;
            return new Tweener(t, duration, () =>
            {
                var points = new List<Vector3> { isLocal ? t.localPosition : t.position };
                points.AddRange(wps);
                var lengths = new float[points.Count];
                for (int i = 1; i < points.Count; i++) lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
                return f =>
                {
                    float d = Mathf.Clamp01(f) * lengths[lengths.Length - 1];
                    int i = Math.Min(1, points.Count - 1);
                    while (i < points.Count - 1 && d > lengths[i]) i++;
                    float seg = lengths[i] - lengths[Math.Max(i - 1, 0)];
                    Vector3 pos = seg > 0 ? Vector3.LerpUnclamped(points[i - 1], points[i], (d - lengths[i - 1]) / seg) : points[i];
                    if (isLocal) t.localPosition = pos;
                    else t.position = pos;
                };
            });
        }
    }
}
