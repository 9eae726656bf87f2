// Stand-in for the Spine Unity runtime (namespace Spine.Unity): SkeletonAnimation (a skeleton in the
// scene) and SkeletonGraphic (a skeleton drawn as UI), each advancing its AnimationState every frame
// by Time.deltaTime * timeScale. The art is missing: each holds a placeholder skeleton whose
// animation lengths its prefab may give (animationLengths, else defaultDuration).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>Not a Spine type: the length of one animation of the placeholder art, set by the host as the art would.</summary>
    [Serializable]
    public class AnimationLength
    {
        public string name;
        public float duration;

        public AnimationLength(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        /// <summary>Skeleton data listing the given animations first (in order); other names get the default length.</summary>
        internal static SkeletonData CreateData(List<AnimationLength> lengths, float defaultDuration)
        {
            var data = new SkeletonData(defaultDuration);
            foreach (AnimationLength length in lengths) data.FindAnimation(length.name).duration = length.duration;
            return data;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public string initialSkinName = "default";
        /// <summary>Not in Spine: the placeholder art's animation lengths (see AnimationLength).</summary>
        public List<AnimationLength> animationLengths = new List<AnimationLength>();
        /// <summary>Not in Spine: the length of any animation not in animationLengths.</summary>
        public float defaultDuration = 1f;

        [NonSerialized] public Skeleton skeleton;
        [NonSerialized] SkeletonData data;

        /// <summary>Builds the skeleton (with the initial skin) unless built already and not overwritten.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            data ??= AnimationLength.CreateData(animationLengths, defaultDuration);
            skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName)) skeleton.SetSkin(initialSkinName);
        }

        void Awake()
        {
            Initialize(false);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] string _animationName = "";
        public bool loop;
        public float timeScale = 1f;

        [NonSerialized] public AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        /// <summary>
        /// Setting it plays the animation on track 0 with `loop` (empty clears the track); nothing
        /// happens if that animation already plays with the same loop. Before Initialize it is the
        /// animation that starts then.
        /// </summary>
        public string AnimationName
        {
            get => _animationName;
            set
            {
                _animationName = value;
                if (state == null) return;
                TrackEntry current = state.GetCurrent(0);
                if (current != null && current.Animation.Name == value && current.Loop == loop) return;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        /// <summary>Also makes a new AnimationState and starts AnimationName on it.</summary>
        public override void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            base.Initialize(overwrite);
            state = new AnimationState(skeleton.Data);
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            state?.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public string startingAnimation = "";
        public bool startingLoop;
        public float timeScale = 1f;
        /// <summary>Not in Spine: the placeholder art's animation lengths (see AnimationLength).</summary>
        public List<AnimationLength> animationLengths = new List<AnimationLength>();
        /// <summary>Not in Spine: the length of any animation not in animationLengths.</summary>
        public float defaultDuration = 1f;

        [NonSerialized] SkeletonData data;
        [NonSerialized] AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        public SkeletonData SkeletonData
        {
            get
            {
                Initialize(false);
                return data;
            }
        }

        /// <summary>Makes the state (on first use, or again when overwriting) and starts startingAnimation on it.</summary>
        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            data ??= AnimationLength.CreateData(animationLengths, defaultDuration);
            state = new AnimationState(data);
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }
}
