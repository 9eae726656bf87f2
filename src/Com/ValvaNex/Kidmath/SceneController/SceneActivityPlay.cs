/*
 * Runs one activity scene. It instantiates the activity prefab named by the activityID intent
 * value and starts the music for the chosen level. After each correct answer it plays a point
 * effect and then a close/open transition to the next quiz. After the last quiz it adds quizCount
 * to the saved player_point total and shows a completion popup. The popup either reloads
 * ActivityPlay or returns to Level.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Com.ValvaNex.MSUI;
using Com.ValvaNex.Kidmath.Messaging;
using Com.ValvaNex.Kidmath.Activity;
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.Kidmath.UI;


namespace Com.ValvaNex.Kidmath.SceneController
{
    public class SceneActivityPlay : MonoBehaviour
    {
        #region properties
        [Header("GUI")]
        [SerializeField] float sceneTransitionDuration;
        [SerializeField] Canvas canvas;
        [SerializeField] Transform popupPivot;
        [SerializeField] UICorrectQuizGroup correctQuizGroup;
        [SerializeField] UIActivityCompletePopup completePopup;
        [SerializeField] Transform gettingPointEffectParnet;
        [SerializeField] UIGettingPointEffect gettingPointEffectOrigin;
        [SerializeField] UIActivityTransition activityTransition;
        [SerializeField] MSButton closeButton;

        [Header("MUSIC")]
        [SerializeField] AudioSource levelAMusic;
        [SerializeField] AudioSource levelBMusic;

        [Header("SFX")]
        [SerializeField] AudioSource sfxGetPoint;
        [SerializeField] AudioSource sfxQuizTransition;

        ActivityBase activity;
        #endregion

        UIGettingPointEffect gettingPointEffect;

        #region built-in functions
        /// <summary>
        /// Input stays locked until the first quiz is set. The activity is looked up with
        /// FindObjectOfType rather than taken from the new instance.
        /// </summary>
        IEnumerator Start()
        {
            MSUISystem.interactable = false;

            closeButton.onTrigger = (btn, type) => { Finish(); };

            var activityID = (string)Intent.GetValue("activityID", null);
            // If activityID is missing, Resources.Load returns null and Instantiate then throws.
            var activityOrigin = Resources.Load<GameObject>("Activities/" + activityID);
            var newActivity = Instantiate(activityOrigin);
            newActivity.name = activityID;
            newActivity.transform.position = Vector3.zero;

            canvas.worldCamera = Camera.main;

            activity = FindObjectOfType<ActivityBase>();
            activity.OnCorrected += OnActivityCorrected;
            correctQuizGroup.Init(activity.quizCount);

            // The chosen level's music plays; level A's when no level is given.
            if ((Category.Level)Intent.GetValue("activityLevel", Category.Level.A) == Category.Level.B) levelBMusic.Play();
            else levelAMusic.Play();

            // One frame passes before SetQuiz so the new activity's Start has already run.
            yield return null;

            activity.SetQuiz();

            MSUISystem.interactable = true;

            UISceneTransition.instance.TransitionOut();
            // The first quiz starts only after the transition out has finished.
            yield return new WaitForSeconds(UISceneTransition.instance.outDuration);

            activity.StartQuiz();
        }
        void Update()
        {
            // Ignored while input is locked, as during the transitions and an exit already under way.
            if (Input.GetKeyUp(KeyCode.Escape) && MSUISystem.interactable)
            {
                Finish();
            }
        }
        #endregion

        void OnActivityCorrected(int quizNum)
        {
            StartCoroutine(ActivityCorrectedProcess(quizNum));
        }
        void Retry()
        {
            StartCoroutine(IFinish("ActivityPlay"));
        }

        /// <summary>
        /// quizNum is treated as a 1-based position. With quizCount 5, answers 1 to 4 move on to
        /// the next quiz and answer 5 ends the activity. The close button stays disabled for the
        /// whole sequence and is re-enabled only when another quiz follows.
        /// </summary>
        IEnumerator ActivityCorrectedProcess(int quizNum)
        {
            closeButton.SetInteractable(false);
            var isGettingPointEffectEnd = false;
            
            // The point effect is created on the first correct answer and reused for later ones.
            if (gettingPointEffect == null) {
                gettingPointEffect = Instantiate(gettingPointEffectOrigin);
                gettingPointEffect.transform.SetParent(gettingPointEffectParnet, false);
            }
            gettingPointEffect.Show(correctQuizGroup.GetCorrectPosition(quizNum));
            // The sound, the correct mark and the end of the wait below all depend on the effect's
            // end callback.
            gettingPointEffect.OnEnd = () => {
                sfxGetPoint.Play();
                correctQuizGroup.SetCorrect(quizNum);
                isGettingPointEffectEnd = true;
            };

            while (!isGettingPointEffectEnd) yield return null;

            yield return new WaitForSeconds(1f);

            if (quizNum < activity.quizCount)
            {
                activityTransition.Close();
                sfxQuizTransition.Play();

                yield return new WaitForSeconds(1f);

                activity.SetQuiz();

                yield return new WaitForSeconds(.5f);

                activityTransition.Open();
                sfxQuizTransition.Play();

                yield return new WaitForSeconds(1f);

                closeButton.SetInteractable(true);
                activity.StartQuiz();
            }
            else if (quizNum == activity.quizCount)
            {
                // Unsubscribed so that no further corrections are handled once the activity is
                // complete.
                activity.OnCorrected -= OnActivityCorrected;

                // Example: a saved total of 12 and a 5-quiz activity store 17, shown as the total
                // point; 5 is shown as the activity point one second later.
                var playerPoint = PlayerPrefs.GetInt("player_point", 0);

                playerPoint += activity.quizCount;

                PlayerPrefs.SetInt("player_point", playerPoint);

                var newCompletePopup = Instantiate(completePopup);
                newCompletePopup.transform.SetParent(popupPivot, false);
                newCompletePopup.SetTotalPoint(playerPoint);

                newCompletePopup.Show();

                yield return new WaitForSeconds(1f);

                newCompletePopup.SetActivityPoint(activity.quizCount);

                newCompletePopup.onSubmit = index =>
                {
                    if (index == 0) Retry();//again
                    else if (index == 1) Finish();//confirm
                };
            }
        }

        /// <summary>
        /// Input is locked through the half-second pause and the transition, then unlocked just
        /// before the scene loads.
        /// </summary>
        IEnumerator IFinish(string scene)
        {
            MSUISystem.interactable = false;

            yield return new WaitForSeconds(.5f);

            UISceneTransition.instance.TransitionIn();
            yield return new WaitForSeconds(UISceneTransition.instance.inDuration);

            MSUISystem.interactable = true;
            SceneManager.LoadScene(scene);
        }
        public void Finish()
        {
            StartCoroutine(IFinish("Level"));
        }
    }
}
