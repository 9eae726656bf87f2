using Spine.Unity;
using UnityEngine;

namespace Com.ValvaNex.Spine4U
{
    /// <summary>
    /// Shortcuts for finding a SkeletonAnimation on an object and playing one animation on its
    /// first track.
    /// </summary>
    public static class SkeletonAnimation4U
    {
        public static SkeletonAnimation GetSkeletonAnimation(this GameObject target)
        {
            return target.GetComponent<SkeletonAnimation>();
        }

        /// <summary>
        /// Searches the object itself first, then its active children.
        /// </summary>
        public static SkeletonAnimation GetSkeletonAnimationInChildren(this GameObject target)
        {
            return target.GetComponentInChildren<SkeletonAnimation>();
        }

        /// <summary>
        /// Replaces whatever plays on track 0.
        /// </summary>
        public static void PlayAnimation(this SkeletonAnimation target, string name, bool loop = false)
        {
            target.AnimationState.SetAnimation(0, name, loop);
        }
    }
}
