// Stand-in for UnityEngine.Animator (with AnimatorStateInfo) and the legacy Animation (with
// AnimationState and AnimationClip). No controller or curves exist: they keep what they are told
// (the last trigger, the parameters, the state) and time the state against its clip's length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>The length of each state (the controller's clips are missing): the host may set it.</summary>
        public float stateLength = 1f;
        public float speed = 1f;
        [NonSerialized] Dictionary<string, int> integers;
        [NonSerialized] double stateStart;

        /// <summary>The trigger set last; with no controller, it also names the state that starts.</summary>
        [field: NonSerialized] public string lastTrigger { get; private set; }
        [field: NonSerialized] public string state { get; private set; } = "";

        public void SetTrigger(string name)
        {
            lastTrigger = name;
            Play(name);
        }

        public void Play(string stateName)
        {
            state = stateName;
            stateStart = Engine.time;
        }

        public void SetInteger(string name, int value) => (integers ??= new Dictionary<string, int>())[name] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
        {
            length = stateLength,
            normalizedTime = (float)(Engine.time - stateStart) * speed / stateLength
        };
    }

    /// <summary>Placeholder motion: a name and a length, one second unless the host says otherwise.</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    /// <summary>One clip's playback: from time, at speed, until it passes either end (then it stops and rewinds).</summary>
    public sealed class AnimationState
    {
        float m_time, m_speed = 1f;
        double since;
        bool playing;

        internal AnimationState(AnimationClip clip) { this.clip = clip; }

        public AnimationClip clip { get; }
        public float length => clip.length;
        public float speed { get => m_speed; set { Advance(); m_speed = value; } }
        public float time { get { Advance(); return m_time; } set { Advance(); m_time = value; } }
        internal bool isPlaying { get { Advance(); return playing; } }

        void Advance()
        {
            if (playing)
            {
                m_time += (float)(Engine.time - since) * m_speed;
                if (m_time > length || m_time < 0) Stop();
            }
            since = Engine.time;
        }

        internal void Play()
        {
            Advance();
            playing = true;
        }

        internal void Stop()
        {
            playing = false;
            m_time = 0;
        }
    }

    public sealed class Animation : Behaviour
    {
        /// <summary>The default clip, which Play() plays.</summary>
        public AnimationClip clip;
        [NonSerialized] Dictionary<string, AnimationState> states;

        /// <summary>The state of the clip of that name: the default clip's, or a one-second placeholder.</summary>
        public AnimationState this[string name]
        {
            get
            {
                states ??= new Dictionary<string, AnimationState>();
                if (!states.TryGetValue(name, out AnimationState s))
                    states[name] = s = new AnimationState(clip != null && clip.name == name ? clip : new AnimationClip { name = name });
                return s;
            }
        }

        public bool isPlaying => states != null && states.Values.Any(s => s.isPlaying);

        public bool Play() => clip != null && Play(clip.name);

        /// <summary>Plays the clip from its state's time (an already playing clip goes on) and stops the others.</summary>
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            foreach (AnimationState other in states.Values)
                if (other != s) other.Stop();
            s.Play();
            return true;
        }

        public void Stop()
        {
            if (states != null) foreach (AnimationState s in states.Values) s.Stop();
        }
    }
}
