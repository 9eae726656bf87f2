// Stand-in for the Spine runtime (namespace Spine): the animation state that plays animations on
// tracks (queue, delay, loop, Complete), its track entries, and a placeholder skeleton for the art
// that is missing: every animation name asked for exists, with the length the owner gives it.
using System;

namespace Spine
{
    /// <summary>A list whose backing array is public; slots past Count, or cleared, are null.</summary>
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;

        public void Add(T item)
        {
            Resize(Count + 1);
            Items[Count - 1] = item;
        }

        internal void Resize(int count)
        {
            if (count > Items.Length) Array.Resize(ref Items, Math.Max(count, Items.Length * 2));
            if (count > Count) Count = count;
        }
    }

    public class Animation
    {
        /// <summary>Internal upstream; public here because the game reads it.</summary>
        public string name;
        /// <summary>Length in seconds. Internal upstream; public here because the game reads it.</summary>
        public float duration;

        internal Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name => name;
    }

    /// <summary>Placeholder data: animations are created on demand with the default length.</summary>
    public class SkeletonData
    {
        readonly float defaultDuration;

        internal SkeletonData(float defaultDuration)
        {
            this.defaultDuration = defaultDuration;
        }

        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();

        /// <summary>The animation of that name, added with the default length if not yet there; null for no name.</summary>
        public Animation FindAnimation(string animationName)
        {
            if (string.IsNullOrEmpty(animationName)) return null;
            for (int i = 0; i < Animations.Count; i++)
                if (Animations.Items[i].name == animationName) return Animations.Items[i];
            var animation = new Animation(animationName, defaultDuration);
            Animations.Add(animation);
            return animation;
        }
    }

    public class Skin
    {
        internal Skin(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class Skeleton
    {
        internal Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }

        /// <summary>Every skin name exists in the placeholder art.</summary>
        public void SetSkin(string skinName)
        {
            Skin = new Skin(skinName);
        }
    }

    /// <summary>One animation played on a track: its time, its end, and what is queued after it.</summary>
    public class TrackEntry
    {
        /// <summary>Internal upstream; public here because the game reads it.</summary>
        public Animation animation;
        /// <summary>Internal upstream; public here because the game reads it.</summary>
        public float animationEnd;
        bool applied;

        public Animation Animation => animation;
        public float AnimationEnd { get => animationEnd; set => animationEnd = value; }
        public float TrackTime { get; set; }
        public bool Loop { get; set; }
        /// <summary>Seconds to wait before playing: on the previous entry's track time when queued, else its own.</summary>
        public float Delay { get; set; }
        public TrackEntry Next { get; internal set; }

        /// <summary>True once the animation has played to its end (the first iteration, when looping).</summary>
        public bool IsComplete => TrackTime >= animationEnd;

        /// <summary>Raised each time an iteration ends: once for a one-shot, every loop when looping.</summary>
        public event AnimationState.TrackEntryDelegate Complete;

        /// <summary>Track time at which the iteration in progress ends.</summary>
        internal float IterationEnd => Loop && animationEnd > 0 ? animationEnd * (1 + (int)(TrackTime / animationEnd)) : animationEnd;

        int Iterations(float time) => animationEnd <= 0 ? 1 : Loop ? (int)(time / animationEnd) : time >= animationEnd ? 1 : 0;

        /// <summary>Moves the track time, raising Complete for each iteration end passed.</summary>
        internal void MoveTo(float time)
        {
            int before = applied ? Iterations(TrackTime) : 0;
            applied = true;
            TrackTime = time;
            for (int i = Iterations(time); before < i; before++) Complete?.Invoke(this);
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly SkeletonData data;

        public AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        public ExposedList<TrackEntry> Tracks { get; } = new ExposedList<TrackEntry>();

        /// <summary>Plays the animation now on the track, dropping what was playing or queued there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            Tracks.Resize(trackIndex + 1);
            Tracks.Items[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// Queues the animation after the track's last entry: it starts when that entry's track time
        /// reaches delay, or, for delay &lt;= 0, at that entry's end plus delay.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.Delay = delay;
                return first;
            }
            while (last.Next != null) last = last.Next;
            TrackEntry entry = NewEntry(animationName, loop);
            entry.Delay = delay <= 0 ? last.IterationEnd + delay : delay;
            last.Next = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < Tracks.Count ? Tracks.Items[trackIndex] : null;

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < Tracks.Count) Tracks.Items[trackIndex] = null;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < Tracks.Count; i++) Tracks.Items[i] = null;
        }

        /// <summary>Advances every track by delta seconds, moving on to queued entries when their time comes.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < Tracks.Count; i++)
            {
                TrackEntry entry = Tracks.Items[i];
                if (entry == null) continue;
                float time = delta;
                if (entry.Delay > 0)
                {
                    entry.Delay -= time;
                    if (entry.Delay > 0) continue;
                    time = -entry.Delay;
                    entry.Delay = 0;
                }
                while (true)
                {
                    TrackEntry next = entry.Next;
                    float from = entry.TrackTime, to = from + time;
                    bool switching = next != null && to >= next.Delay;
                    if (switching) to = Math.Max(from, next.Delay);
                    entry.MoveTo(to);
                    if (!switching || Tracks.Items[i] != entry) break;
                    time -= to - from;
                    next.Delay = 0;
                    Tracks.Items[i] = entry = next;
                }
            }
        }

        TrackEntry NewEntry(string animationName, bool loop)
        {
            Animation animation = data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            return new TrackEntry { animation = animation, animationEnd = animation.duration, Loop = loop };
        }
    }
}
