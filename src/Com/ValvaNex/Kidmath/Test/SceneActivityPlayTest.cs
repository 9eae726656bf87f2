/*
 * An editor test helper that fills Intent with an activity level, month and id and then loads the
 * ActivityPlay scene straight from Awake. The Sample button marks the next run to use a fixed
 * sample activity. Otherwise, the inspector's level, month and week pick the id from Category.
 */
using Com.ValvaNex.Kidmath.Activity;
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.Kidmath.Messaging;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Com.ValvaNex.Kidmath.Test
{
    public class SceneActivityPlayTest : MonoBehaviour
    {
        [SerializeField]
        private Category.Level level;

        [SerializeField]
        [Range(1, 12)]
        private int month;

        [SerializeField]
        [Range(1, 4)]
        private int week;

        [HideInInspector]
        public bool isSample;
        [Button("Sample", ButtonSizes.Medium)]
        private void PlaySample()
        {
            isSample = true;
        }

        private void Awake()
        {
            if (isSample)
            {
                Intent.SetValue("activityLevel", Category.Level.A);
                Intent.SetValue("activityMonth", 1);
                Intent.SetValue("activityID", "SampleActivity");
            }
            else
            {
                Intent.SetValue("activityLevel", level);
                Intent.SetValue("activityMonth", month);
                // The week is 1-based in the inspector and is converted to the 0-based item index;
                // week 2 reads item 1. The enabled flag is ignored, so disabled items can be
                // tested too.
                string activityID = Category.instance.GetActivityID(level, month, week - 1, false);
                Intent.SetValue("activityID", activityID);
            }

            // This is Unity's SceneManager from UnityEngine.SceneManagement, not the project's
            // singleton.
            SceneManager.LoadScene("ActivityPlay");

            // Cleared after the load is requested, so the sample choice applies to one run.
            isSample = false;
        }
    }
}
