// Stand-in for UnityEngine.AudioSource: keeps its settings, counts a sound as playing for its
// clip's length (or on while it loops), and prints each sound it plays as "[sound] <clip name>".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> sources = new List<AudioSource>();

        public AudioClip clip;
        public bool loop;
        /// <summary>Plays the clip whenever the source becomes active and enabled (checked at the start of each frame).</summary>
        public bool playOnAwake = true;

        [NonSerialized] double playedAt = double.NaN;
        [NonSerialized] double oneShotsUntil;
        [NonSerialized] bool wasActive;

        static AudioSource() => Engine.earlyUpdate.Add(CheckActive);

        public AudioSource() { sources.Add(this); }

        static void CheckActive()
        {
            sources.RemoveAll(s => s.destroyed);
            foreach (AudioSource s in sources.ToArray())
            {
                if (s.m_gameObject == null || s.m_gameObject.isAsset) continue;
                bool active = s.isActiveAndEnabled;
                if (active && !s.wasActive && s.playOnAwake) s.Play();
                if (!active && s.wasActive) s.Stop();
                s.wasActive = active;
            }
        }

        public bool isPlaying =>
            isActiveAndEnabled && (clip != null && !double.IsNaN(playedAt) && (loop || Engine.time - playedAt < clip.length) || Engine.time < oneShotsUntil);

        public void Play()
        {
            if (clip == null) return;
            playedAt = Engine.time;
            Report(clip);
        }

        public void Stop()
        {
            playedAt = double.NaN;
            oneShotsUntil = 0;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotsUntil = Math.Max(oneShotsUntil, Engine.time + clip.length);
            Report(clip);
        }

        void Report(AudioClip played)
        {
            Engine.output("[sound] " + played.name);
        }
    }
}
