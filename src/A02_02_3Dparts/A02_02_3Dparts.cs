/*
 * Runs a shape-recognition round. A light effect plays, and one randomly chosen silhouette child
 * of the current shape under Quiz is shrunk, briefly hidden behind the Black overlay and grown
 * back; then three board buttons offer the current shape and two others. SetQuiz chooses the
 * shape, and StartQuiz runs StartQuizAction, which builds the boards and clears m_bStartAction
 * last, so clicks are ignored until the boards exist. A click runs CheckAction, which marks the
 * choice and enlarges the silhouette. It then either records a correct answer through OnCorrected
 * or calls SetQuiz and StartQuiz for a new round. m_iCurQuizNum, m_iBeforeQuizNum and
 * m_iCompleteNum carry the shape choice from round to round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Com.ValvaNex.Kidmath.Activity;

namespace A02_02_3Dparts
{
    public class A02_02_3Dparts : ActivityBase
    {
        /// <summary>
        /// Values double as child indices under Quiz and QuizBoard, so child order in both must
        /// follow this list; MAXCOUNT is the number of shapes.
        /// </summary>
        enum eQuiz
        {
            CUBE = 0,   
            CYLINDER = 1, 
            SPHERE = 2,
            TRIANGULAR_POLE = 3,
            TRIANGULAR = 4,

            MAXCOUNT = 5,
        }

        /// <summary>
        /// Count of correct answers; once it reaches MAXCOUNT, SetQuiz no longer leaves completed
        /// shapes out.
        /// </summary>
        int m_icorrectNum = 0;

        SoundManager m_pSoundManager;
        GameObject m_objGame;

        /// <summary>
        /// One entry per board button, in QuizBoardPos child order, pairing the cloned board with
        /// the shape index it shows; CheckAction looks entries up by the clicked button index.
        /// </summary>
        List<ShowListData> m_pShowList = new List<ShowListData>();

        SkeletonGraphic m_pLight;
        SkeletonGraphic m_pFXAnswer;

        Transform m_TrQuiz;

        Transform m_TrQuizBoardPos;
        Transform m_TrQuizBoard;

                                                                   
        /// <summary>
        /// Shape indices answered correctly; SetQuiz skips these while fewer than MAXCOUNT answers
        /// are correct.
        /// </summary>
        List<int> m_iCompleteNum = new List<int>(); 
        /// <summary>
        /// Shape of the previous round, kept so SetQuiz does not ask the same shape twice in a row.
        /// </summary>
        int m_iBeforeQuizNum = 0;
        int m_iCurQuizNum = 0;

        /// <summary>
        /// Set at the start of StartQuizAction and CheckAction, and cleared only at the end of
        /// StartQuizAction, so after a correct answer clicks stay blocked until a new round is
        /// started.
        /// </summary>
        bool m_bStartAction = false;

        /// <summary>
        /// The silhouette child picked by StartQuizAction; CheckAction scales this same transform
        /// again when an answer is given.
        /// </summary>
        Transform m_TrBlack;

        Transform m_pMathMon;

        private void Awake()
        {
            m_objGame = GameObject.Find("Activity Canvas");

            m_pSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();

            m_pFXAnswer = m_objGame.transform.Find("FX_Answer").GetComponent<SkeletonGraphic>();
            m_pLight = m_objGame.transform.Find("FX_Light").GetComponent<SkeletonGraphic>();

            m_TrQuiz = m_objGame.transform.Find("Quiz");

            m_TrQuizBoardPos = m_objGame.transform.Find("QuizBoardPos");
            m_TrQuizBoard = m_objGame.transform.Find("QuizBoard");

            m_pMathMon = m_objGame.transform.Find("MathMon");

            for (int a = 0; a < m_TrQuizBoardPos.childCount; a++)
            {
                Button pButton = m_TrQuizBoardPos.GetChild(a).GetComponent<Button>();

                // Copies the loop counter so each listener keeps its own button index instead of
                // reading the final value of a.
                int iIndex = a;
                pButton.onClick.AddListener(() => 
                {
                    ClickBoardPos(iIndex);
                });

            }

            m_objGame.transform.Find("Black").gameObject.SetActive(false);

        }

        void ClickBoardPos(int iIndex)
        {
            if (m_bStartAction == true)
                return;

            StartCoroutine(CheckAction(iIndex));
        }

        IEnumerator CheckAction(int iIndex)
        {
            // Set before the first yield, so a second click in the same frame is refused by
            // ClickBoardPos.
            m_bStartAction = true;

            // Correct when the clicked board shows this round's shape; every other board then gets
            // its Image child switched on.
            if (m_pShowList[iIndex].iShowNum == m_iCurQuizNum)
            {
                m_pSoundManager.PlayFXSound(2);

                for (int a = 0; a < m_pShowList.Count; a++)
                {
                    if (a == iIndex)
                        continue;

                    m_pShowList[a].objGameobject.transform.Find("Image").gameObject.SetActive(true);
                }

            }
            else
            {
                m_pSoundManager.PlayFXSound(3);

                // Wrong board: its animation, frozen with timeScale 0 by StartQuizAction, is
                // unfrozen to play idle_off with idle_on queued 0.6 s later, and the reveal waits
                // 1 s.
                SkeletonGraphic pSkeletonGraphic = m_pShowList[iIndex].objGameobject.GetComponent<SkeletonGraphic>();
                pSkeletonGraphic.timeScale = 1;
                pSkeletonGraphic.AnimationState.SetAnimation(0, "idle_off", false);
                pSkeletonGraphic.AnimationState.AddAnimation(0, "idle_on", false, 0.6f);

                yield return new WaitForSeconds(1f);
            }

            // Grows the silhouette by 0.15 per 0.01 s step up to 7.5; from the scale of 1 left by
            // StartQuizAction that takes about 44 steps, and the last step is clamped to exactly
            // 7.5.
            float fMaxScale = 7.5f;
            float fScaleSpeed = 2f * fMaxScale;
            while (true)
            {
                float fScale = m_TrBlack.localScale.x;
                fScale += 0.01f * fScaleSpeed;

                if (fScale > fMaxScale)
                    fScale = fMaxScale;

                m_TrBlack.localScale = Vector3.one * fScale;

                if (fScale >= fMaxScale)
                    break;

                yield return new WaitForSeconds(0.01f);
                // Stops the coroutine if the canvas has been destroyed during the wait.
                if (m_objGame == null)
                    yield break;
            }

            if (m_pShowList[iIndex].iShowNum == m_iCurQuizNum)
            {
                SkeletonGraphic pSkeletonGraphic = null;
                pSkeletonGraphic = m_TrQuiz.GetChild(m_iCurQuizNum).GetComponent<SkeletonGraphic>();
                pSkeletonGraphic.AnimationState.SetAnimation(0, "idle_on", false);

                m_pSoundManager.PlayFXSound(4);

                m_pFXAnswer.gameObject.SetActive(true);


                // Recorded before OnCorrected so the next SetQuiz leaves this shape out.
                m_iCompleteNum.Add(m_iCurQuizNum);

                yield return new WaitForSeconds(1f);

                m_icorrectNum++;

                OnCorrected.Invoke(m_icorrectNum);
            }
            else
            {
                // After a wrong answer the count stays the same and a new round starts;
                // m_iBeforeQuizNum keeps SetQuiz from picking this shape again right away.
                yield return new WaitForSeconds(1.5f);

                if (m_objGame == null)
                    yield break;

                SetQuiz();
                StartQuiz();
            }
        }

        void Start()
        {
        }

        public override void SetQuiz()
        {
            // Resets every shape and board template to the first frame of idle_off and hides the
            // board row before the next shape is chosen.
            m_pLight.gameObject.SetActive(false);

            m_pMathMon.localPosition =  new Vector3(-1282f, -345f);

            for (int a = 0; a < m_TrQuiz.childCount; a++)
            {
                SkeletonGraphic pSkeletonGraphic = m_TrQuiz.GetChild(a).GetComponent<SkeletonGraphic>(); 
                Utillity.SpineAniFirstFrame(pSkeletonGraphic, false, "idle_off", false);
            }

            m_TrQuizBoardPos.gameObject.SetActive(false);

            for (int a = 0; a < m_TrQuizBoard.childCount; a++)
            {
                SkeletonGraphic pSkeletonGraphic = m_TrQuizBoard.GetChild(a).GetComponent<SkeletonGraphic>();
                Utillity.SpineAniFirstFrame(pSkeletonGraphic, false, "idle_off", false);
            }

            // While answers remain, the first shape in shuffled order that is neither completed
            // nor the previous one is taken; if none qualifies, m_iCurQuizNum keeps its earlier
            // value. Example: completed {0,2}, previous 3, shuffle 3,0,4,1,2 gives 4.
            if (m_icorrectNum < (int)eQuiz.MAXCOUNT)                            
            {
                List<int> pList = new List<int> { 0, 1, 2, 3, 4 };
                Utillity.ShuffleNumber(pList);

                for (int i = 0; i < pList.Count; i++)  
                {
                    if (m_iCompleteNum.Count < pList.Count && m_iBeforeQuizNum == pList[i])
                        continue;

                    if (m_iCompleteNum.Exists(n => n == pList[i]) == false)
                    {
                        m_iCurQuizNum = pList[i];
                        break;
                    }
                }

            }
            else                                           
            {
                // Once every shape has been answered, any shape but the previous one is chosen:
                // the first of the shuffle, or the second when the first equals m_iBeforeQuizNum.
                List<int> pList = new List<int> { 0, 1, 2, 3, 4 };
                Utillity.ShuffleNumber(pList);

                if (m_iBeforeQuizNum == pList[0])  
                    m_iCurQuizNum = pList[1];
                else
                    m_iCurQuizNum = pList[0];
            }

            m_iBeforeQuizNum = m_iCurQuizNum;

            Utillity.SpineAniFirstFrame(m_pFXAnswer, false, "", false);
        }

        public override void StartQuiz()
        {
            StartCoroutine(StartQuizAction());
        }

        IEnumerator FxAlpha()
        {
            // Fades the light by 0.01 alpha per 0.01 s step, about 100 steps from full, then hides
            // it and restores alpha 1 so its next showing starts opaque.
            float fAlphaSpeed = 1f;

            while (true)
            {
                Color color = m_pLight.color;
                color.a -= 0.01f * fAlphaSpeed;
                m_pLight.color = color;

                if (color.a <= 0f)
                {   
                    m_pLight.gameObject.SetActive(false);
                    color.a =1f;
                    m_pLight.color = color;

                    break;
                }

                yield return new WaitForSeconds(0.01f);
                if (m_objGame == null)
                    yield break;
            }
        }

        IEnumerator StartQuizAction()
        {
            m_pMathMon.DOLocalMoveX(1200f, 4f);

            m_pSoundManager.PlayFXSound(0);

            m_bStartAction = true;
            Utillity.SpineAniFirstFrame(m_pLight, true, "", false);

            // Waits for the full light animation on track 0 to finish before fading it out.
            yield return new WaitForSeconds(m_pLight.AnimationState.GetCurrent(0).AnimationEnd);
            if (m_objGame == null)
                yield break;

            StartCoroutine(FxAlpha());

            yield return new WaitForSeconds(0.5f);
            if (m_objGame == null)
                yield break;

            // One child of the shape is chosen at random as the silhouette, and all its siblings
            // are hidden.
            int iShowIndex = Random.Range(0, m_TrQuiz.GetChild(m_iCurQuizNum).childCount);

            for (int a = 0; a < m_TrQuiz.GetChild(m_iCurQuizNum).childCount; a++)
            {
                if (a == iShowIndex)
                {
                    m_TrBlack = m_TrQuiz.GetChild(m_iCurQuizNum).GetChild(a);
                    m_TrBlack.localScale = Vector3.one * 0.02f;
                    m_TrBlack.gameObject.SetActive(true);
                }
                else
                {
                    m_TrQuiz.GetChild(m_iCurQuizNum).GetChild(a).gameObject.SetActive(false);
                }
            }

            m_TrQuiz.GetChild(m_iCurQuizNum).gameObject.SetActive(true);
            // The shape's own SkeletonGraphic is switched off, so only the silhouette child shows
            // while it shrinks; it is switched back on after the Black overlay.
            m_TrQuiz.GetChild(m_iCurQuizNum).GetComponent<SkeletonGraphic>().enabled = false;

            m_TrBlack.transform.localScale = Vector3.one * 7.5f;

            // Shrinks from 7.5 by 0.075 per 0.01 s step; once the scale falls to 0.1 or below, it
            // is pinned at 0.1 after about 99 steps and the Black overlay is shown.
            float fScaleSpeed = 7.5f;
            while (true)
            {
                float fScale = m_TrBlack.localScale.x;
                fScale -= 0.01f * fScaleSpeed;

                if (fScale <= 0.1)
                {
                    m_TrBlack.localScale = Vector3.one * 0.1f;

                    m_objGame.transform.Find("Black").gameObject.SetActive(true);

                    break;
                }

                m_TrBlack.localScale = Vector3.one * fScale;

                yield return new WaitForSeconds(0.01f);
                if (m_objGame == null)
                    yield break;
            }
             

            yield return new WaitForSeconds(0.5f);
            if (m_objGame == null)
                yield break;


            m_pSoundManager.PlayFXSound(1);

            m_objGame.transform.Find("Black").gameObject.SetActive(false);

            m_TrQuiz.GetChild(m_iCurQuizNum).GetComponent<SkeletonGraphic>().enabled = true;


            // Grows back from 0.1 to 1 by 0.04 per step, about 23 steps, with the last step
            // clamped to 1.
            float fMaxScale = 1f;
             fScaleSpeed = fMaxScale * 4;
        
            while (true)
            {
                float fScale = m_TrBlack.localScale.x;
                fScale += 0.01f * fScaleSpeed;

                if (fScale > fMaxScale)
                    fScale = fMaxScale;

                m_TrBlack.localScale = Vector3.one * fScale;

                if (fScale >= fMaxScale)
                    break;

                yield return new WaitForSeconds(0.01f);
                if (m_objGame == null)
                    yield break;
            }

            yield return new WaitForSeconds(0.5f);
            if (m_objGame == null)
                yield break;

            m_TrQuizBoardPos.GetComponent<DOTweenAnimation>().DORestart();

            // Builds the three choices: the current shape plus the first two of the other four
            // shuffled, then shuffles them again so the right answer lands on a random board.
            List<int> ListShuffle = new List<int>();
            for (int a = 0; a < (int)eQuiz.MAXCOUNT; a++)
            {
                if (a == m_iCurQuizNum)
                    continue;

                ListShuffle.Add(a);
            }

            Utillity.ShuffleNumber(ListShuffle);

            List<int> pList = new List<int>();
            pList.Add(m_iCurQuizNum);
            pList.Add(ListShuffle[0]);
            pList.Add(ListShuffle[1]);

            Utillity.ShuffleNumber(pList);

            // The previous round's boards are destroyed before new ones are cloned, so m_pShowList
            // matches the buttons one to one.
            for (int a =0; a < m_pShowList.Count; a++)
            {
                Destroy(m_pShowList[a].objGameobject);
            }
            m_pShowList.Clear();

            m_TrQuizBoardPos.gameObject.SetActive(true);

            for (int a = 0; a < m_TrQuizBoardPos.childCount; a++)
            {
                // Button child a receives a clone of QuizBoard child pList[a]; pList has three
                // entries, read one per button child.
                int iQuizNum = pList[a];

                Transform pParentBoard = m_TrQuizBoard.GetChild(iQuizNum);
                GameObject pBoard = Instantiate(pParentBoard.gameObject);
                pBoard.name = pParentBoard.name;

                pBoard.transform.SetParent(m_TrQuizBoardPos.GetChild(a));
                pBoard.transform.localPosition = Vector3.zero;
                pBoard.transform.localScale = Vector3.one;
                pBoard.gameObject.SetActive(true);

                SkeletonGraphic pSkeletonGraphic = pBoard.GetComponent<SkeletonGraphic>();
                // timeScale 0 freezes the clone on the first idle_off frame; CheckAction sets it
                // back to 1 only for a wrong pick.
                pSkeletonGraphic.timeScale = 0;

                Utillity.SpineAniFirstFrame(pSkeletonGraphic,true, "idle_off", false);

                ShowListData pDBoard = new ShowListData();
                pDBoard.iShowNum = pList[a];
                pDBoard.objGameobject = pBoard;
  
                m_pShowList.Add(pDBoard);
            }

            m_bStartAction = false;
        }

    }
}
