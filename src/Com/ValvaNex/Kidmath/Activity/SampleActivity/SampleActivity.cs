/*
 * Quiz activity with one answer button: SetQuiz locks the button and StartQuiz unlocks it. Each
 * OnCorrect call raises the base class's OnCorrected event with the running count of correct
 * answers.
 */
using Com.ValvaNex.Kidmath.Activity;
using Com.ValvaNex.Kidmath.Activity.SampleActivity;
using UnityEngine;
using UnityEngine.UI;

namespace Com.ValvaNex.Kidmath.Activity.SampleActivity
{
    public class SampleActivity : ActivityBase
    {
        #region SerializeFields
        [SerializeField] private Button correctButton;
        #endregion
        #region SMC
        private int correctNum = 0;
        #endregion

        public void OnCorrect()
        {
            // The count is raised before the event fires, so the first correct answer reports 1.
            correctNum++;
            OnCorrected?.Invoke(correctNum);
        }

        public override void SetQuiz()
        {
            correctButton.enabled = false;
            correctButton.interactable = false;
        }

        public override void StartQuiz()
        {
            correctButton.enabled = true;
            correctButton.interactable = true;
        }
    }
}
