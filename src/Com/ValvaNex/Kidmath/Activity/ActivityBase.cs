using System;
using UnityEngine;

namespace Com.ValvaNex.Kidmath.Activity
{
    /// <summary>
    /// Base of every activity prefab. SceneActivityPlay finds it, calls SetQuiz before each round
    /// and StartQuiz when the round begins; the activity reports each solved round through
    /// OnCorrected with the number of rounds solved so far.
    /// </summary>
    public class ActivityBase : MonoBehaviour
    {
        public Action<int> OnCorrected;

        public int quizCount;

        public virtual void SetQuiz()
        {
        }

        public virtual void StartQuiz()
        {
        }
    }
}
