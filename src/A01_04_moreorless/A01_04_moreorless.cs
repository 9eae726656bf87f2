/*
 * A counting puzzle in which the player makes a target number of balls that is one more or one
 * less than the number shown in a speech bubble. Awake caches the scene objects and wires the
 * buttons. SetQuiz derives the target and the shown count from a shuffled list, and StartQuiz
 * plays the intro before opening the ball machine. Pressing the machine adds a ball, the monster
 * button removes the last one, and the answer button throws the balls and lets CheckAction compare
 * the count with the target. The m_bCheck flag locks input during the intro and while checking,
 * and CheckBallCount keeps the machine animation and the answer button in step with m_iCount.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace A01_04_moreorless
{
    public class A01_04_moreorless : Com.ValvaNex.Kidmath.Activity.ActivityBase
    {


        #region //퍼즐
        /// <summary>
        /// Number of puzzles solved so far; it is also the index of the current puzzle value in
        /// m_pQuizNum.
        /// </summary>
        int m_icorrectNum = 0;
        SoundManager m_pSoundManager;
        GameObject m_objGame;                               //캔버스

        int m_iTargetNum;
        int m_iViewNum;

        /// <summary>
        /// How many balls are currently out, from 0 to 5; slots below this index in m_pMoveBall are
        /// the live balls.
        /// </summary>
        public int m_iCount = 0;
        SkeletonGraphic m_pDolphin_Mon;                      //몬스터
        SkeletonGraphic m_pAnswerBtn;                       //정답버튼
        SkeletonGraphic m_pBallMachine;                     //기계
        SkeletonGraphic m_pDolphin_Right;                           //돌핀

        List<SkeletonGraphic> m_pBubbleBall = new List<SkeletonGraphic>();
        GameObject m_objBubble;
        List<SkeletonGraphic> m_pMoveBall = new List<SkeletonGraphic>();      //이동볼
        List<Animator> m_pMoveBall_Ani = new List<Animator>();              //이동볼 Ani

        EventTrigger m_pEventTrigger;

        /// <summary>
        /// Puzzle values; SetQuiz maps each one to a target from 1 to 5, so the five bubble balls
        /// and at most five moving balls are always enough.
        /// </summary>
        List<int> m_pQuizNum = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8 };
        /// <summary>
        /// While true, SpawnBall, SubBall and CheckCount ignore input; StartQuizAction clears it
        /// once the machine opens.
        /// </summary>
        bool m_bCheck;

        private void Awake()
        {
            m_objGame = GameObject.Find("Activity Canvas");
            m_pSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();

            m_pDolphin_Mon = m_objGame.transform.Find("dolphin_mon").GetComponent<SkeletonGraphic>();     //몬스터
            m_objGame.transform.Find("dolphin_mon/SubBall").GetComponent<Button>().onClick.AddListener(SubBall);  //몬스터 
            m_pAnswerBtn = m_objGame.transform.Find("btn_answer").GetComponent<SkeletonGraphic>();      //정답버튼
            m_pAnswerBtn.GetComponent<Button>().onClick.AddListener(CheckCount);       //정답버튼
            m_pBallMachine = m_objGame.transform.Find("ballmachine").GetComponent<SkeletonGraphic>();    //기계
            m_pEventTrigger = m_objGame.transform.Find("ballmachine_Event").GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => { SpawnBall(); });
            m_pEventTrigger.triggers.Add(entry);
            m_pDolphin_Right = m_objGame.transform.Find("dolphin_Right").GetComponent<SkeletonGraphic>();
            m_objBubble = m_objGame.transform.Find("Bubble").gameObject;     //말풍선
            // Assumes the bubble has at least five children, taken in hierarchy order.
            for (int i = 0; i < 5; i++)                                                                                         //말풍선 볼
            {
                m_pBubbleBall.Add(m_objBubble.transform.GetChild(i).GetComponent<SkeletonGraphic>());
            }

            Transform objBallControl = m_objGame.transform.Find("BallControl");                                                                 //볼 컨트롤
            Transform objBallControlEnd = m_objGame.transform.Find("BallControlEnd");
            // Child i of BallControl is paired with child i of BallControlEnd, so both parents
            // need the same order and at least as many end points.
            for (int i = 0; i < objBallControl.childCount; i++)                                                                             //볼 컨트롤에 있는 볼 만큼 동작 주입
            {
                Parabola parabola = objBallControl.GetChild(i).GetComponent<Parabola>();                        //컨트롤에 있는 하나하나
                parabola.StartPos = objBallControl.GetChild(i).transform.localPosition;
                // The destination is converted into BallControl's local space, so it is in the
                // same space as StartPos.
                parabola.DestPos = objBallControl.transform.InverseTransformPoint(objBallControlEnd.GetChild(i).transform.position);

                // The Parabola stays off until CheckCount turns it on; meanwhile the Animator
                // drives the ball.
                parabola.enabled = false;                                                                               
                parabola.PreCalculate();

                Animator pAni = objBallControl.GetChild(i).GetComponent<Animator>();                                                                        //볼 애니메이터를 저장

                m_pMoveBall.Add(objBallControl.GetChild(i).GetComponent<SkeletonGraphic>());
                m_pMoveBall_Ani.Add(pAni);
            }


            Utillity.ShuffleNumber(m_pQuizNum);
        }
        #endregion

        private void CheckCount()                                               //정답 체크
        {
            if (m_bCheck)
                return;
            m_bCheck = true;
            Debug.Log("CheckCount");
            // Launches every live ball along its parabola and locks input until CheckAction
            // finishes.
            m_pDolphin_Mon.AnimationState.SetAnimation(0, "throw", false);                              //공 버튼 인식
            float fTotalTime = 0;                                                                                       //공 이동 코루틴이 끝나기 까지의 시간 초기화
            for (int i = 0; i < m_pMoveBall_Ani.Count; i++)                                                     //이동하는 오브젝트 / 이동하는 오브젝트마다 자기 위치 정보를 저장하고 있기 때문에 이동할 위치로 이동시켜줌
            {
                if (i >= m_iCount)                                                                                          // 만약 오브젝트가 팅겨졌을 시 생성되어 바닥에 있는 볼을 카운트하지 않음
                    break;
                m_pMoveBall_Ani[i].enabled = false;
                Parabola parabola = m_pMoveBall_Ani[i].GetComponent<Parabola>();
                parabola.Reset();
                parabola.enabled = true;
                // Each pass overwrites the wait, so the coroutine waits for the flight time of the
                // last launched ball. The answer button only shows when m_iCount is above 0, so at
                // least one ball sets this value.
                fTotalTime = parabola.fTotalTime;
            }

            m_pSoundManager.PlayFXSound(1);
            m_pSoundManager.PlayFXSound(4);

            m_objBubble.SetActive(false);
            // Runs after m_bCheck is set, so the machine pauses and the answer button hides.
            CheckBallCount();

            StartCoroutine(CheckAction(fTotalTime));                                                   
        }

        #region //정답판별
        public override void SetQuiz()
        {
            m_iCount = 0;
            // Values 1–4 give a target equal to the value with one more ball shown, e.g. 3 gives
            // target 3 and shown 4. Values 5–8 give the value minus 3 with one fewer ball shown,
            // e.g. 6 gives target 3 and shown 2.
            if (m_pQuizNum[m_icorrectNum] < 5)
            {
                m_iTargetNum = m_pQuizNum[m_icorrectNum];
                m_iViewNum = m_iTargetNum + 1;
            }
            else
            {
                m_iTargetNum = m_pQuizNum[m_icorrectNum] - 3;
                m_iViewNum = m_iTargetNum - 1;
            }

            // Hides the bubble by scale; StartQuizAction scales it back to one.
            m_objBubble.transform.localScale = Vector3.zero;
            Vector3 vecPos = m_pDolphin_Right.transform.localPosition;
            vecPos.x = 850;
            m_pDolphin_Right.transform.localPosition = vecPos;
            m_pDolphin_Right.AnimationState.SetAnimation(0, "idle", true);

            m_pAnswerBtn.gameObject.SetActive(false);
            m_pDolphin_Mon.AnimationState.SetAnimation(0, "idle", true);
            m_pBallMachine.AnimationState.SetAnimation(0, "pause", true);
            // The machine does not accept presses until the intro ends.
            m_pEventTrigger.enabled = false;
            for (int i = 0; i < m_pMoveBall_Ani.Count; i++)
            {
                m_pMoveBall[i].AnimationState.SetAnimation(0, "move", true);
                m_pMoveBall[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < m_pBubbleBall.Count; i++)
            {
                m_pBubbleBall[i].gameObject.SetActive(false);
            }
        }


        public override void StartQuiz()                                                                //Start버튼 입력시 시작
        {
            m_pDolphin_Right.transform.DOLocalMoveX(310, 1f);
            StartCoroutine(StartQuizAction());                                                          
            Debug.Log("StartQuiz");
        }

        /// <summary>
        /// Each wait is followed by a check of the canvas reference, so the coroutine stops if the
        /// canvas has been destroyed in the meantime.
        /// </summary>
        IEnumerator StartQuizAction()                                                                   //필요 이벤트 이후 시작
        {
            m_pDolphin_Right.AnimationState.SetAnimation(0, "idle", true);
            yield return new WaitForSeconds(1f);                                                        //돌핀 도착후 1초 뒤
            if (m_objGame == null)                                                                      //중복실행 방지
                yield break;
            m_pDolphin_Right.AnimationState.SetAnimation(0, "idle_headlight", true);
            yield return new WaitForSeconds(2f);                                                        //돌핀 불 켜고 난 후 2초 뒤
            if (m_objGame == null)
                yield break;
            m_objBubble.SetActive(true);                                                                //말풍선 등장
            m_pDolphin_Right.AnimationState.SetAnimation(0, "idle", true);
            m_objBubble.transform.DOScale(Vector3.one, 1f);
            m_pSoundManager.PlayFXSound(7);
            yield return new WaitForSeconds(1f);                                                        //1초 뒤
            if (m_objGame == null)
                yield break;


            // The bubble shows the larger of the two numbers, and its last ball marks the
            // difference.
            int iMaxCount = m_iTargetNum > m_iViewNum ? m_iTargetNum : m_iViewNum;                      //타겟수와 보여주는 수 비교

            for (int i = 0; i < m_pBubbleBall.Count; i++)                                               // 5개중 더 많은 수자만큼 버블 볼에서 띄워줌
            {
                if (i >= iMaxCount)
                {
                    m_pBubbleBall[i].gameObject.SetActive(false);
                }
                else
                {
                    m_pBubbleBall[i].gameObject.SetActive(true);
                }
                // Worked example: target 3 and shown 4 give iMaxCount 4, and ball index 3 plays
                // "disappear" (take one away). Target 3 and shown 2 give iMaxCount 3, and index 2
                // plays "appear" (add one).
                if (i == iMaxCount - 1)
                {
                    if (m_iTargetNum > m_iViewNum) // 타겟 수가 더 많은 수일 때
                    {
                        m_pBubbleBall[i].AnimationState.SetAnimation(0, "appear", true);        //나타나는 동그라미 생성
                    }
                    else                           // 타겟 수가 더 적은 수일 때
                    {
                        m_pBubbleBall[i].AnimationState.SetAnimation(0, "disappear", true);     //사라지는 동그라미 생성
                    }
                }
                else
                {
                    m_pBubbleBall[i].AnimationState.SetAnimation(0, "idle", true);              //띄우는 수자보다 작은 수자까지는 일반 동그라미 생성
                }
            }

            yield return new WaitForSeconds(1f);                                                   //1초뒤
            if (m_objGame == null)
                yield break;
            m_pBallMachine.AnimationState.SetAnimation(0, "idle", true);
            m_pEventTrigger.enabled = true;                                         //기계 오픈 
            // Input is unlocked only here, at the end of the intro.
            m_bCheck = false;
        }

        IEnumerator CheckAction(float fTime)
        {
            yield return new WaitForSeconds(fTime);

            if(m_objGame == null)
                yield break;

            // On a correct answer m_bCheck stays true, so input remains locked after the counter
            // advances and OnCorrected is raised.
            if (m_iCount == m_iTargetNum)
            {
                m_pDolphin_Mon.AnimationState.SetAnimation(0, "correct", true);
                m_pSoundManager.PlayFXSound(3);
                yield return new WaitForSeconds(1f);               // 다음문제 넘어감
                m_icorrectNum++;
                OnCorrected.Invoke(m_icorrectNum);
            }
            else
            {
                float fAniTime;
                m_pDolphin_Mon.AnimationState.SetAnimation(0, "wrong", false);
                // Both "idle" animations are queued with the end time of the "wrong" animation, so
                // each character returns to idle after playing it once.
                fAniTime = m_pDolphin_Mon.AnimationState.GetCurrent(0).AnimationEnd;
                m_pDolphin_Mon.AnimationState.AddAnimation(0, "idle", true, fAniTime);

                m_pDolphin_Right.AnimationState.SetAnimation(0, "wrong", false);
                float fAniTime2;
                fAniTime2 = m_pDolphin_Right.AnimationState.GetCurrent(0).AnimationEnd;
                m_pDolphin_Right.AnimationState.AddAnimation(0, "idle", true, fAniTime2);
                for (int i = 0; i < m_pMoveBall.Count; i++)
                {
                    if (i >= m_iCount)
                        break;
                    // Random.Range with int bounds excludes the maximum, so one of "wrong1" to
                    // "wrong3" is picked. The parabola is stopped so the ball plays its animation
                    // in place.
                    m_pMoveBall[i].AnimationState.SetAnimation(0, "wrong" + UnityEngine.Random.Range(1, 4), false);
                    Parabola parabola = m_pMoveBall_Ani[i].GetComponent<Parabola>();
                    parabola.enabled = false;
                }
                m_pSoundManager.PlayFXSound(2);
                // Waits for the longer of the two "wrong" animations before the reset.
                fTime = fAniTime > fAniTime2 ? fAniTime : fAniTime2;
                yield return new WaitForSeconds(fTime);                    //틀렸다고 나오고 다시 원상복귀
                if (m_objGame == null)
                    yield break;
                m_bCheck = false;
                // Resetting the count before CheckBallCount hides the answer button and, now that
                // m_bCheck is false, reopens the machine, so the player starts counting again from
                // zero.
                m_iCount = 0;
                CheckBallCount();
                m_objBubble.SetActive(true);
            }
        }
        #endregion

        #region //버튼 입력
        /// <summary>
        /// Removes the most recent ball. The count is decremented first, so m_iCount then indexes
        /// that ball, which plays a random "wrong" animation.
        /// </summary>
        void SubBall()
        {
            if (m_iCount <= 0 || m_bCheck)
                return;
            m_pSoundManager.PlayFXSound(5);
            m_iCount--;
            m_pMoveBall[m_iCount].AnimationState.SetAnimation(0, "wrong" + UnityEngine.Random.Range(1, 4), false);
            CheckBallCount();
        }
        #endregion

        #region //입력시 볼 생산
        void SpawnBall()
        {
            // Refuses a sixth ball, since only five move slots and bubble balls are used.
            if (m_iCount >= 5 || m_bCheck)
                return;

            m_pSoundManager.PlayFXSound(0);
            m_pSoundManager.PlayFXSound(6);
            Debug.Log("SpawnBall");

            // Turning the ball off and on again re-enables it, so its Animator starts over each
            // time the slot is reused.
            m_pMoveBall[m_iCount].gameObject.SetActive(false);
            m_pMoveBall[m_iCount].gameObject.SetActive(true);
            m_pMoveBall[m_iCount].AnimationState.SetAnimation(0, "move", true);
            // The length of the Animator's current state delays the queued Spine "idle", so the
            // ball switches to idle once the move has played.
            float animationDuration = m_pMoveBall_Ani[m_iCount].GetCurrentAnimatorStateInfo(0).length;
            m_pMoveBall[m_iCount].AnimationState.AddAnimation(0, "idle", true , animationDuration);
            // Passes the slot index to the Animator before enabling it.
            m_pMoveBall_Ani[m_iCount].SetInteger("Ball", m_iCount);
            m_pMoveBall_Ani[m_iCount].enabled = true;
            // Incremented last, so the slot index used above is the ball's position in the row.
            m_iCount++;
            CheckBallCount();
             
        }
        #endregion

        #region //기계 액션 확인
        /// <summary>
        /// Called after every change to m_iCount or m_bCheck, so the machine and the answer button
        /// reflect the current state.
        /// </summary>
        void CheckBallCount()
        {
            if (m_iCount >= 5 || m_bCheck)                                                                     //공 5가 된 시점에서 반응 추가
            {
                m_pBallMachine.AnimationState.SetAnimation(0, "pause", true);
            }
            else
            {
                // "idle" is set only when it is not already playing, so the looping animation does
                // not restart on every press.
                if(m_pBallMachine.AnimationState.GetCurrent(0).animation.Name != "idle")
                { 
                    m_pBallMachine.AnimationState.SetAnimation(0, "idle", true);
                }
            }


            // The answer button shows only when at least one ball is out and no check is running.
            if (m_iCount > 0 && m_bCheck == false)
            {
                m_pAnswerBtn.gameObject.SetActive(true);
            }
            else
            {
                m_pAnswerBtn.gameObject.SetActive(false);
            }
        }
            #endregion

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
