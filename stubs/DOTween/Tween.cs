// Stand-in for DOTween's core (DG.Tweening): Tween, Tweener, Sequence, DOTween.Sequence, the eases,
// loop types and callbacks that the game names. Tweens run in the Update of a hidden manager object
// (kept across scene loads, made again after the engine is reset), advancing by Time.deltaTime. A
// tween takes its start value when it starts (after its delay) and stops silently once its target is
// destroyed, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Unset is the default ease (OutQuad).</summary>
    public enum Ease { Unset, Linear, InOutSine, OutQuad, OutBack }

    public enum LoopType { Restart, Yoyo }

    /// <summary>Fast turns the short way round; FastBeyond360 goes to the end angles as given.</summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public abstract class Tween
    {
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal Object target;
        internal Sequence parent;

        internal bool active = true, playing = true, started, complete;
        /// <summary>Time played since the tween was played, its delay included.</summary>
        internal float position;
        /// <summary>Time played after the delay, over all loops.</summary>
        internal float elapsed;

        internal Tween(bool managed)
        {
            if (managed) DOTweenComponent.Add(this);
        }

        /// <summary>The time of all loops; infinite for endless loops.</summary>
        internal float Full => duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops;

        internal bool Gone => !ReferenceEquals(target, null) && target == null;

        /// <summary>Takes the start values.</summary>
        internal virtual void Startup() { }

        /// <summary>Sets the target for the given loop and time inside that loop.</summary>
        internal abstract void Apply(int loop, float t);

        /// <summary>Advances a top-level tween by one frame.</summary>
        internal void Step(float dt)
        {
            if (Gone) { active = false; return; }
            if (!playing || complete) return;
            position += dt;
            if (position < delay - 1e-4f) return;
            Goto(Math.Max(0, position - delay));
            if (complete && autoKill) active = false;
        }

        /// <summary>Goes to a time after the delay and applies it; reaching the end runs OnComplete once.</summary>
        internal void Goto(float to)
        {
            if (!started) { started = true; Startup(); }
            float full = Full;
            bool end = to >= full - 1e-4f;
            elapsed = end ? full : to;
            int loop = end ? Math.Max(loops, 1) - 1 : (int)(elapsed / duration);
            Apply(loop, end ? duration : elapsed - loop * duration);
            if (end && !complete)
            {
                complete = true;
                onComplete?.Invoke();
            }
            else if (!end) complete = false;
        }

        /// <summary>Goes back to the start values and plays again, delay included.</summary>
        internal void Rewind()
        {
            if (started) Apply(0, 0);
            position = elapsed = 0;
            complete = false;
            playing = true;
        }

        internal static float Evaluate(Ease ease, float f)
        {
            switch (ease)
            {
                case Ease.Linear: return f;
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * f) - 1) / 2;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    return 1 + (s + 1) * (f - 1) * (f - 1) * (f - 1) + s * (f - 1) * (f - 1);
                default: return f * (2 - f);
            }
        }
    }

    /// <summary>A tween of one value of one target, made by the shortcut methods.</summary>
    public sealed class Tweener : Tween
    {
        /// <summary>Reads the start value and returns the setter of the value at an eased fraction
        /// (0 start, 1 end, beyond for overshoot).</summary>
        readonly Func<Action<float>> setup;
        Action<float> set;

        internal Tweener(Object target, float duration, Func<Action<float>> setup) : base(true)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Startup() => set = setup();

        internal override void Apply(int loop, float t)
        {
            float f = duration > 0 ? t / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
            set(Evaluate(ease, f));
        }

        internal static Tweener To(Object target, Func<float> get, Action<float> set, float end, float duration) =>
            new Tweener(target, duration, () =>
            {
                float s = get();
                return f => set(s + (end - s) * f);
            });

        internal static Tweener To(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 s = get();
                return f => set(Vector3.LerpUnclamped(s, end, f));
            });

        internal static Tweener To(Object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
            new Tweener(target, duration, () =>
            {
                Color s = get();
                return f => set(new Color(s.r + (end.r - s.r) * f, s.g + (end.g - s.g) * f, s.b + (end.b - s.b) * f, s.a + (end.a - s.a) * f));
            });
    }

    /// <summary>Tweens and callbacks placed on a timeline and played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        /// <summary>Where the last placed tween starts: Join places the next one there.</summary>
        internal float lastAt;
        int lastLoop;
        bool lastBack;

        internal Sequence() : base(true) { }

        internal void Insert(float at, Tween t)
        {
            t.parent = this;
            items.Add((at, t));
            lastAt = at;
            duration = Math.Max(duration, at + t.Full);
        }

        internal override void Apply(int loop, float t)
        {
            // A new loop first finishes the previous one.
            if (loop != lastLoop) Render(lastBack ? 0 : duration);
            lastLoop = loop;
            lastBack = loopType == LoopType.Yoyo && loop % 2 == 1;
            Render(lastBack ? duration - t : t);
        }

        void Render(float t)
        {
            // What the timeline has not reached goes back to its start, the latest first.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                (float at, Tween c) = items[i];
                if (t >= at || !c.active || !c.started || c.elapsed <= 0 && !c.complete) continue;
                c.elapsed = 0;
                c.complete = false;
                c.Apply(0, 0);
            }
            foreach ((float at, Tween c) in items.ToArray())
            {
                if (c.Gone) c.active = false;
                if (!c.active || t < at || c.complete && t - at >= c.Full) continue;
                c.Goto(t - at);
            }
        }
    }

    /// <summary>A callback placed in a sequence: a tween of no length whose end runs it.</summary>
    sealed class CallbackTween : Tween
    {
        internal CallbackTween(TweenCallback callback) : base(false) { onComplete = callback; }

        internal override void Apply(int loop, float t) { }
    }

    /// <summary>The hidden object whose Update runs every tween.</summary>
    sealed class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(t);
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                try { t.Step(dt); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }
    }
}
