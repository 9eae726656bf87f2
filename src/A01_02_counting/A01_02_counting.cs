/*
 * Runs a counting quiz in which fish swim in and the child taps the seashell whose number matches
 * the fish count. On a correct tap the fish hide in that shell. Awake draws one answer per quiz
 * number into answerList. StartQuiz plays IntroAction once and then StartQuizProcess, which reads
 * the answer for quizNum, waits for taps, reports OnCorrected and advances quizNum. SetQuiz
 * restores the shark, fish, shells and wall between questions, and button n and the first n fish
 * both stand for answer n.
 */
using Com.ValvaNex.Kidmath.Activity;
using Com.ValvaNex.Spine4U;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace A01_02_counting {
    public class A01_02_counting : ActivityBase {

    public GameObject m_objIntro;
    public GameObject m_objactivity;

    public GameObject wall;
    public GameObject shark;

    public FishGroup fishGroup;
    public NumButtonGroup numButtonGroup;

    public AudioSource sfxQuestion;
    public AudioSource sfxOpen;
    public AudioSource sfxClose;
    public AudioSource sfxCrash;
    public AudioSource sfxLaugh;

    private int quizNum;
    private List<int> answerList;
    private float fishGroupStartPositionX;
    private bool m_bIntro = false;

    private void Awake()
    {

        //init quiz
        quizNum = 1;
        // Captured before any tween moves the group, so that SetQuiz can snap the fish back to it.
        fishGroupStartPositionX = fishGroup.gameObject.GetRectTransform().anchoredPosition.x;

        //random quiz
        answerList = new List<int>();
        // quizCount comes from the base class, and each pass fixes or draws the answer for one
        // quiz number.
        for (int i = 0; i < quizCount; i++)
        {
            int number = i + 1;
            int answer = 0;
            switch (number)
            {
                case 1:
                    answer = UnityEngine.Random.Range(3, 5); //3~4
                    break;
                case 2:
                    do
                    {
                        answer = UnityEngine.Random.Range(3, 5); //3~4
                    } while (CheckDuplicatedAnswer(answer, 3, 4));
                    break;
                case 3:
                    answer = 5;
                    break;
                case 4:
                    answer = 6;
                    break;
                case 5:
                    answer = UnityEngine.Random.Range(3, 10); //3~9
                    break;
                case 6:
                    answer = 7;
                    break;
                case 7:
                    answer = 8;
                    break;
                case 8:
                    answer = 9;
                    break;
                case 9:
                    answer = UnityEngine.Random.Range(3, 10); //3~9
                    break;
                case 10:
                    answer = 10;
                    break;
            }
            answerList.Add(answer);
        }

        m_objIntro.SetActive(true);
        m_objactivity.SetActive(false);
    }

    private IEnumerator StartQuizProcess()
    {
        // quizNum is 1-based and must stay within answerList.
        int answerIndex = quizNum - 1;
        int answer = answerList[answerIndex];
        float appearTime = 3f;

        numButtonGroup.PlayAnimationAll("seashell_idle_none", true);
        shark.GetSkeletonAnimation().PlayAnimation("shark_appear", true);
        fishGroup.Show(answer);
        // Plays on every fish in the list, including those Show left inactive.
        fishGroup.PlayAnimation(fishGroup.GetCount(), "fish_appear", true);
        fishGroup.gameObject.GetRectTransform().DOAnchorPosX(-50f, appearTime);

        yield return new WaitForSeconds(appearTime);
        // Unity reports destroyed objects as null, so each wait ends the coroutine if the wall is
        // gone by then.
        if (wall == null) yield break;

        fishGroup.PlayAnimation(10, "fish_idle", true);
        wall.GetSkeletonAnimation().PlayAnimation("wakeup");
        yield return new WaitForSeconds(1f);
        if (wall == null) yield break;
        sfxQuestion.Play();

        numButtonGroup.PlayAnimationAll("seashell_idle", true);
        numButtonGroup.ShowNumAll();
        yield return new WaitForSeconds(0.5f);
        if (wall == null) yield break;

        while (true)
        {
            int selectedNum = 0; //choice
            numButtonGroup.SetInteractable(true);
            // The handler is replaced on every attempt and writes into this local. Buttons report
            // numbers from 1, so 0 means no tap yet.
            numButtonGroup.OnSelected = (num) => selectedNum = num;
            while (selectedNum == 0) yield return null;

            bool result = answer.Equals(selectedNum);
            numButtonGroup.SetInteractable(false);

            if (result)
            {
                wall.GetSkeletonAnimation().PlayAnimation("correct");

                numButtonGroup.HideNumAll();
                numButtonGroup.PlayAnimation(answer, "seashell_open", false);
                sfxOpen.Play();
                yield return new WaitForSeconds(0.1f);
                if (wall == null) yield break;

                fishGroup.PlayAnimation(answer, "fish_hide", false);
                // GetPositon(answer) lists buttons 1 to answer, and Move sends every fish to the
                // last entry. For example, answer 4 sends all four fish to button 4's shell.
                fishGroup.Move(answer, numButtonGroup.GetPositon(answer), 1f);
                yield return new WaitForSeconds(1.1f);
                if (wall == null) yield break;

                shark.GetSkeletonAnimation().PlayAnimation("shark_shock");
                shark.GetRectTransform().DOLocalMoveX(0f, 1.2f);
                numButtonGroup.PlayAnimation(answer, "seashell_close", false);
                sfxClose.Play();
                yield return new WaitForSeconds(0.3f);
                if (wall == null) yield break;

                numButtonGroup.ShowNum(answer);
                numButtonGroup.PlayAnimation(answer, "seashell_idle", true);
                yield return new WaitForSeconds(0.5f);
                if (wall == null) yield break;

                sfxCrash.Play();
                yield return new WaitForSeconds(2f);
                if (wall == null) yield break;

                // The coroutine ends after a correct answer, so the next question needs another
                // StartQuiz.
                OnCorrected?.Invoke(quizNum);
                quizNum++;
                yield break;
            }

            if (!result)
            {
                // Runs alongside the wrong-answer sequence, so the tapped shell wobbles while the
                // shark attacks.
                StartCoroutine(ChoiceFX(selectedNum));
                wall.GetSkeletonAnimation().PlayAnimation("wrong");

                shark.GetSkeletonAnimation().PlayAnimation("shark_attack");
                yield return new WaitForSeconds(0.5f);
                if (wall == null) yield break;
                sfxLaugh.Play();

                // Count 10 covers the whole group, hidden fish included.
                fishGroup.PlayAnimation(10, "scare", false);
                yield return new WaitForSeconds(1f);
                if (wall == null) yield break;

                shark.GetSkeletonAnimation().PlayAnimation("shark_appear", true);
                fishGroup.PlayAnimation(10, "fish_appear", true);
                wall.GetSkeletonAnimation().PlayAnimation("wakeup");
                yield return new WaitForSeconds(1f);
                if (wall == null) yield break;
                // After this the loop reopens the buttons for another try at the same answer.
                sfxQuestion.Play();
            }
        }
    }

    private IEnumerator ChoiceFX(int num)
    {
            // Raising the sorting order lets the enlarged shell draw over its neighbours. The last
            // line of this coroutine sets it back to 1.
            numButtonGroup.buttonList[num - 1].GetComponentInChildren<Spine.Unity.SkeletonAnimation>().GetComponent<MeshRenderer>().sortingOrder = 2;
            numButtonGroup.buttonList[num - 1].transform.DOScale(1.5f, 0.3f);
            yield return new WaitForSeconds(0.3f);

        // Four 0.1 s turns between -20 and 20 degrees shake the shell, and a fifth returns it to
        // upright.
        numButtonGroup.buttonList[num - 1].transform.DORotate(new Vector3(0, 0, -20), 0.1f);
        yield return new WaitForSeconds(0.1f);
        numButtonGroup.buttonList[num - 1].transform.DORotate(new Vector3(0, 0, 20), 0.1f);
        yield return new WaitForSeconds(0.1f);
        numButtonGroup.buttonList[num - 1].transform.DORotate(new Vector3(0, 0, -20), 0.1f);
        yield return new WaitForSeconds(0.1f);
        numButtonGroup.buttonList[num - 1].transform.DORotate(new Vector3(0, 0, 20), 0.1f);
        yield return new WaitForSeconds(0.1f);
        numButtonGroup.buttonList[num - 1].transform.DORotate(Vector3.zero, 0.1f);

        numButtonGroup.buttonList[num - 1].transform.DOScale(1, 0.3f);
            numButtonGroup.buttonList[num - 1].GetComponentInChildren<Spine.Unity.SkeletonAnimation>().GetComponent<MeshRenderer>().sortingOrder = 1;
        }

    //override function
    public override void SetQuiz()
    {
        // Resets the board for the next question without starting it.
        numButtonGroup.HideNumAll();
        numButtonGroup.SetInteractable(false);

        //reset position
        shark.transform.localPosition = new Vector3(-1300f, 0f, 0f);
        fishGroup.Hide();
        // A zero-length tween places the group at its stored start X at once.
        fishGroup.gameObject.GetRectTransform().DOAnchorPosX(fishGroupStartPositionX, 0f);

        //idle
        wall.GetSkeletonAnimation().PlayAnimation("sleep", true);
    }

    private bool CheckDuplicatedAnswer(int answer, int minAnswer, int maxAnswer)
    {
        // Find returns 0 when no element matches, so the method returns false only for an answer
        // that is not in the list yet and lies within the range.
        int checkResult = answerList.Find((item) => item == answer);
        if(checkResult == 0 && (minAnswer <= answer && answer <= maxAnswer)) return false;
        return true;
    }

    public override void StartQuiz()
        {
            // m_bIntro becomes true only at the end of IntroAction, so the intro plays on the
            // first call alone.
            if (m_bIntro)
            {
                StartCoroutine(StartQuizProcess());
            }
            else
            {
                StartCoroutine(IntroAction());
            }
        }

    IEnumerator IntroAction()
        {
            float IntroTime = 6.0f;
            // Looks up the intro's shark and fish by child name, so renaming those children breaks
            // the intro.
            GameObject pShark = m_objIntro.transform.Find("Shark").gameObject;
            pShark.transform.localPosition = new Vector3(-1800f, -63f, 0f);
            pShark.transform.DOLocalMoveX(1600.0f, IntroTime);
            pShark.GetSkeletonAnimation().PlayAnimation("shark_attack", true);

            FishGroup pFishGroup = m_objIntro.transform.Find("Fish Group").GetComponent<FishGroup>();
            pFishGroup.transform.localPosition = new Vector3(-905f, -57f, 0f);
            pFishGroup.transform.DOLocalMoveX(2000f, IntroTime);
            pFishGroup.PlayAnimation(10, "fish_appear", true);

            yield return new WaitForSeconds(IntroTime);

            m_objIntro.SetActive(false);
            m_objactivity.SetActive(true);
            // The first question starts right after the intro.
            m_bIntro = true;
            StartCoroutine(StartQuizProcess());
        }
    }
}
