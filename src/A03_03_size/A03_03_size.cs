/*
 * Runs a two-phase big-versus-small sorting activity. In phase one, LateUpdate scrolls two
 * backgrounds and lifts a row of three buttons, and the player taps to slide a balloon under the
 * button holding a bird. Each bird is sized from a shuffled list of five big/small flags. After
 * five catches a black fade swaps to phase two, which spawns one draggable object per flag; each
 * must be dropped in the column for its size. When every object is placed, the correct count rises
 * and OnCorrected fires. SetQuiz must run before StartQuiz, because the intro ends in P1SetQuiz,
 * which reads the flag list that SetQuiz builds.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Com.ValvaNex.Kidmath.Activity;

namespace A03_03_size
{
    /// <summary>
    /// Fields are declared beside the phase that uses them, but m_bP1TargetList is shared: phase
    /// one sizes birds from it, and phase two spawns one object per entry and finishes when as many
    /// drops are recorded.
    /// </summary>
    public class A03_03_size : ActivityBase 
    {
        /// <summary>
        /// Counts finished rounds; only Phase2CompleteAction raises it, nothing here resets it, and
        /// the new value is passed to OnCorrected.
        /// </summary>
        int m_icorrectNum;
        SoundManager m_pSoundManager;

        GameObject m_objGame;

        /// <summary>
        /// Looks up every scene object by a fixed hierarchy path, so a renamed or moved object
        /// makes the chained GetComponent or Find calls throw on a null Transform.
        /// </summary>
        private void BaseAwake()
        {
            m_objGame = GameObject.Find("Activity Canvas").gameObject;
            m_pSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
            m_TrP1Bg[0] = m_objGame.transform.Find("Phase_1/Bg1");
            m_TrP1Bg[1] = m_objGame.transform.Find("Phase_1/Bg2");

            m_TrP1Balloon = m_objGame.transform.Find("Phase_1/Balloon");
            m_pP1MathMon = m_TrP1Balloon.Find("Mathmon").GetComponent<SkeletonGraphic>();

            m_TrP1Btn = m_objGame.transform.Find("Phase_1/Btn");
            // Each listener passes a fixed column index, and that index must equal the button's
            // child order, because P1SetQuiz and LateUpdate reach the buttons through GetChild.
            m_TrP1Btn.transform.Find("Btn_0").GetComponent<Button>().onClick.AddListener(delegate { ClickObject(0); });
            m_TrP1Btn.transform.Find("Btn_1").GetComponent<Button>().onClick.AddListener(delegate { ClickObject(1); });
            m_TrP1Btn.transform.Find("Btn_2").GetComponent<Button>().onClick.AddListener(delegate { ClickObject(2); });

            m_TrP2Control = m_objGame.transform.Find("Phase_2/Control");
            m_TrP2objLoad = m_objGame.transform.Find("Phase_2/LoadObject");
            m_TrP2SpawnPos = m_objGame.transform.Find("Phase_2/SpawnPos");

            m_pP2MathMon = m_objGame.transform.Find("Phase_2/MathMon").GetComponent<SkeletonGraphic>();
            m_TrP2Balloon = m_objGame.transform.Find("Phase_2/Balloon");

            // The loaded object is only a template: it stays hidden, and Phase2StartAction clones
            // it and shows each clone.
            m_TrP2objLoad.gameObject.SetActive(false);

            m_TrDrop[0] = m_objGame.transform.Find("Phase_2/Drop/col_0");
            m_TrDrop[1] = m_objGame.transform.Find("Phase_2/Drop/col_1");
        }

        /// <summary>
        /// The references are filled here in Start, so SetQuiz or StartQuiz called earlier would
        /// work on null fields.
        /// </summary>
        void Start()
        {
            BaseAwake();
        }

        //------------------------------------------------------------

        float m_fP1Speed = 500f;
        /// <summary>
        /// Two backgrounds that leapfrog each other to give endless vertical scrolling.
        /// </summary>
        Transform[] m_TrP1Bg = new Transform[2];

        Transform m_TrP1Balloon;
        Transform m_TrP1Btn;

        /// <summary>
        /// When set, LateUpdate moves neither the backgrounds nor the button row.
        /// </summary>
        bool m_bStop;
        /// <summary>
        /// Column under the balloon, from 0 to 2. It starts in the middle, and P1SetQuiz never
        /// places the bird in this column.
        /// </summary>
        int m_iP1CurPos = 1;

        int m_iP1QuizState = 0; //0 = Spawn , 1 = Get effect, 2= Effect-1
        /// <summary>
        /// Column whose button holds the bird this round; a tap matches only if it equals this
        /// value.
        /// </summary>
        int m_iP1TargetIndex = 0;
        /// <summary>
        /// Number of birds caught, which also indexes m_bP1TargetList for the current bird's size.
        /// </summary>
        int m_iP1Quiz;
        /// <summary>
        /// True while MoveAction or the intro runs, which blocks further taps.
        /// </summary>
        bool m_bP1MoveAction;

        List<bool> m_bP1TargetList = new List<bool>();  //true = big, false = small

        SkeletonGraphic m_pP1MathMon;

        public void LateUpdate()
        {
            if (m_bStop)
                return;

            //Bg 무한 스크롤
            for (int i = 0; i < 2; i ++)
            {
                Vector3 pPos = m_TrP1Bg[i].transform.localPosition;
                pPos.y += Time.deltaTime * m_fP1Speed;
                m_TrP1Bg[i].transform.localPosition = pPos;

                // A background that passes 1620 drops by 3240, so 1630 becomes -1610 and the pair
                // cycles over a 3240 span.
                if (pPos.y > 1620)
                {
                    pPos.y -= 3240;
                    m_TrP1Bg[i].transform.localPosition = pPos;
                }
            }

            //퀴즈 올라오는 연출
            Vector3 pBtnPos = m_TrP1Btn.transform.localPosition;
            // The row rises 1.5 times faster than the backgrounds, which is 750 units per second
            // at the default speed, so it climbs from -700 to 0 in about 0.93 seconds.
            pBtnPos.y += Time.deltaTime * m_fP1Speed * 1.5f;
            m_TrP1Btn.transform.localPosition = pBtnPos;

            // State 0 freezes the row once it reaches 0 so the player can answer. State 1 is
            // entered after a catch and launches the bird at 205. State 2 places the next round at
            // 1000.
            if (pBtnPos.y >= 0 && m_iP1QuizState == 0)
                m_bStop = true;
            else if (pBtnPos.y >= 205 && m_iP1QuizState == 1)
            {
                m_iP1QuizState = 2;
                StartCoroutine(GetBirdAction(m_TrP1Btn.GetChild(m_iP1TargetIndex).Find("Bird").gameObject, m_iP1TargetIndex));
            }
            else if (pBtnPos.y >= 1000 && m_iP1QuizState == 2)
                P1SetQuiz();
        }

        /// <summary>
        /// The bird is reparented to the FX layer so it no longer rides the rising row. It lifts
        /// 100, then shrinks to zero while sinking back, and after 0.8 seconds it is returned to
        /// its button and hidden. The row needs about 1.06 seconds to go from 205 to 1000 at 750
        /// per second, so the bird is home before P1SetQuiz reuses it.
        /// </summary>
        private IEnumerator GetBirdAction(GameObject objBird ,int iPos)
        {
            objBird.transform.SetParent(m_objGame.transform.Find("Phase_1/FX"));
            objBird.transform.DOLocalMoveY(100 , 0.5f);

            yield return new WaitForSeconds(0.5f);
            objBird.transform.DOScale(0f , 0.3f);
            objBird.transform.DOLocalMoveY(0, 0.3f);

            yield return new WaitForSeconds(0.3f);
            objBird.transform.SetParent(m_TrP1Btn.GetChild(iPos));
            objBird.transform.localPosition = Vector3.zero;
            objBird.SetActive(false);
        }

        public void ClickObject(int i)
        {
            // Taps are ignored while a move or the intro is running, or while the row rises after a
            // catch, which keeps a catch from being counted twice.
            if(m_bP1MoveAction || m_iP1QuizState != 0)
                return;

            // The column is recorded even on a miss, so the next bird avoids wherever the balloon
            // ends up.
            m_iP1CurPos = i;
            StartCoroutine(MoveAction(i));
        }

        /// <summary>
        /// The balloon drops from 1000 to 146 over one second, and after a 1.5 second wait
        /// scrolling and taps are released and the first round is placed.
        /// </summary>
        private IEnumerator P1IntroAction()
        {
            m_pP1MathMon.AnimationState.SetAnimation(0 , "idle", true);
            m_TrP1Btn.transform.Find("Btn_0/Bird").GetComponentInChildren<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle_button", true);
            m_TrP1Btn.transform.Find("Btn_1/Bird").GetComponentInChildren<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle_button", true);
            m_TrP1Btn.transform.Find("Btn_2/Bird").GetComponentInChildren<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle_button", true);
            m_TrP1Balloon.DOLocalMoveY(146, 1f);
            yield return new WaitForSeconds(1.5f);
            
            m_bStop = false;
            m_bP1MoveAction = false;
            P1SetQuiz();
        }

        /// <summary>
        /// Columns 0, 1 and 2 map to balloon x positions -300, 0 and 300. A hit holds the tap lock
        /// for 1.5 seconds and a miss for 1 second.
        /// </summary>
        private IEnumerator MoveAction(int i)
        {
            m_bP1MoveAction = true;

            if (i == 0)
                m_TrP1Balloon.transform.DOLocalMoveX(-300 , 0.5f);
            else if (i == 1)
                m_TrP1Balloon.transform.DOLocalMoveX(0, 0.5f);
            else if (i == 2)
                m_TrP1Balloon.transform.DOLocalMoveX(300, 0.5f);

            // On a hit, state 1 keeps ClickObject shut while the row rises. On a miss, the state
            // stays 0 and the row stays frozen, so the player can tap again once the lock clears.
            if (m_iP1TargetIndex == i)
            {
                m_pP1MathMon.AnimationState.SetAnimation(0, "get", true);
                m_iP1Quiz++;    //정답 수
                m_iP1QuizState = 1; //Get effect
                m_pSoundManager.PlayFXSound(0);

                yield return new WaitForSeconds(0.5f);
                
                // Scrolling resumes half a second after the catch; with state 1, LateUpdate will
                // send the bird off when the row reaches 205.
                m_bStop = false;
            }
            else
            {
                m_pSoundManager.PlayFXSound(1);
                m_pP1MathMon.AnimationState.SetAnimation(0, "wrong", true);
            }

            yield return new WaitForSeconds(1f);
            m_pP1MathMon.AnimationState.SetAnimation(0, "idle", true);
            m_bP1MoveAction = false;
        }

        public void P1SetQuiz()
        {
            // The limit of 5 matches the five flags SetQuiz builds, so m_bP1TargetList is never
            // indexed past its end.
            if (m_iP1Quiz >= 5)
            {
                // The row is already above 0, so state 0 makes the next LateUpdate set m_bStop,
                // which freezes scrolling during the clear animation.
                m_iP1QuizState = 0;
                StartCoroutine(P1CompleteAction());
            }
            else
            {
                m_TrP1Btn.transform.localPosition = new Vector3(0 , -700, 0);
                m_bStop = false;
                m_iP1QuizState = 0;
                List<int> iList = new List<int>();
                iList.Add(0);
                iList.Add(1);
                iList.Add(2);

                // RemoveAt uses the position as the index, which works because the list holds 0,
                // 1, 2 in order. For example, with the balloon at 1, {0, 2} remains, and its first
                // entry after Utillity.ShuffleNumber becomes the target.
                iList.RemoveAt(m_iP1CurPos);
                Utillity.ShuffleNumber(iList);
                m_iP1TargetIndex = iList[0];

                for (int i = 0; i < 3; i++)
                {
                    if (m_iP1TargetIndex == i)
                    {
                        m_TrP1Btn.GetChild(i).Find("Bird").gameObject.SetActive(true);
                        // A big flag gives scale 0.8 and a small one 0.6, the same scales phase
                        // two gives the matching objects.
                        if(m_bP1TargetList[m_iP1Quiz])
                            m_TrP1Btn.GetChild(i).Find("Bird").localScale = Vector3.one * 0.8f;
                        else
                            m_TrP1Btn.GetChild(i).Find("Bird").localScale = Vector3.one * 0.6f;

                        // The other two buttons show Poo instead of a bird.
                        m_TrP1Btn.GetChild(i).Find("Poo").gameObject.SetActive(false);
                    }
                    else
                    {
                        m_TrP1Btn.GetChild(i).Find("Bird").gameObject.SetActive(false);
                        m_TrP1Btn.GetChild(i).Find("Poo").gameObject.SetActive(true);
                    }
                }
            }
        }

        private IEnumerator P1CompleteAction()
        {
            m_pP1MathMon.AnimationState.SetAnimation(0, "clear", true);
            yield return new WaitForSeconds(1f);
            StartCoroutine(PhaseChange());
        }

        /// <summary>
        /// Resets both phases for a new round. Object.Destroy is deferred to the end of the frame,
        /// so the loop can walk childCount and GetChild(i) without the indices shifting.
        /// </summary>
        public override void SetQuiz()
        {
            for(int i = 0; i < m_TrP2Control.childCount; i ++)
            {
                Destroy(m_TrP2Control.GetChild(i).gameObject);
            }

            m_pDropList.Clear();

            m_iP1Quiz = 0;
            m_bP1TargetList.Clear();
            m_iP1CurPos = 1;

            m_objGame.transform.Find("Phase_1").gameObject.SetActive(true);
            m_objGame.transform.Find("Phase_2").gameObject.SetActive(false);

            // m_bStart is set only when the skeleton is ready; StartQuiz uses the same check and
            // plays no intro otherwise.
            if (m_pP1MathMon.AnimationState != null)
            {
                m_pP1MathMon.AnimationState.SetAnimation(0, "idle", true);
                m_bStart = true;
            }
            m_TrP1Balloon.localPosition = new Vector3(0 , 1000, 0); 
            // Balloon off-screen above and row below, ready for the intro. Both flags below stay
            // set until P1IntroAction clears them.
            m_TrP1Btn.localPosition = new Vector3(0, -700, 0);

            // Scrolling and taps stay frozen until P1IntroAction has lowered the balloon.
            m_bStop = true;
            m_bP1MoveAction = true;

            // Two big and two small flags plus one random flag give five birds, with either 3 big
            // and 2 small or 2 big and 3 small.
            m_bP1TargetList.Add(true);      //큰거 2
            m_bP1TargetList.Add(true);
            m_bP1TargetList.Add(false);     //작은거 2
            m_bP1TargetList.Add(false);

            // Runs once, adding the fifth flag.
            for (int i = 0; i < 1; i ++)      //랜덤으로 추가
            {
                if(Random.Range(0,2) == 0)
                    m_bP1TargetList.Add(true);
                else
                    m_bP1TargetList.Add(false);
            }
            Utillity.ShuffleNumber(m_bP1TargetList);
        }

        public override void StartQuiz()
        {
            if (m_pP1MathMon.AnimationState == null)
                return;

            StartCoroutine(P1IntroAction());
        }

        private void SettingQuiz()
        {
            
        }

        //------------------------------------------------------------
       
        GameObject m_objDragObject;
        /// <summary>
        /// Latest pointer position reported by DragObject, which DragCO reads to highlight the
        /// column under it.
        /// </summary>
        Vector3 m_pDragPos;
        /// <summary>
        /// Handle to the running highlight coroutine, kept so controlDragCo can stop it.
        /// </summary>
        Coroutine m_pOnDragCo;

        Transform m_TrP2Balloon;
        Transform m_TrP2Control;
        Transform m_TrP2objLoad;
        Transform m_TrP2SpawnPos;
       
        /// <summary>
        /// Drop columns: index 0 takes big objects and index 1 takes small ones, matching the
        /// number after the underscore in each object's name.
        /// </summary>
        Transform[] m_TrDrop = new Transform[2];
        /// <summary>
        /// One entry per placed object. Counting the entries of one size gives the next free slot
        /// in that size's column.
        /// </summary>
        List<bool> m_pDropList = new List<bool>();

        SkeletonGraphic m_pP2MathMon;

        public bool m_bStart;

        /// <summary>
        /// Resets the balloon and character, plays the push sequence, starts fading the balloon,
        /// then spawns the objects. It needs SpawnPos children named Pos_0 up to one less than the
        /// flag count.
        /// </summary>
        private IEnumerator Phase2StartAction()
        {   
            m_TrP2Balloon.localPosition = new Vector3(-343, 790 , 0);
            m_pP2MathMon.transform.localPosition = new Vector3(-423, 810, 0);
            m_TrP2Balloon.GetComponentInChildren<Image>().color = Color.white;
            m_TrP2Balloon.localRotation = Quaternion.Euler(0 , 0, 0);

            yield return new WaitForSeconds(1f);

            m_TrP2Balloon.DOLocalMoveY(-210 , 1f);
            m_pP2MathMon.transform.DOLocalMoveY(-190, 1f);
            m_pP2MathMon.AnimationState.SetAnimation(0, "idle", true);
            yield return new WaitForSeconds(1f);

            m_pP2MathMon.AnimationState.SetAnimation(0, "jump", false);
            yield return new WaitForSeconds(0.1f);

            m_pP2MathMon.transform.DOLocalMoveY(0, 0.3f);
            m_pP2MathMon.transform.DOLocalMoveX(-550, 0.7f);
            yield return new WaitForSeconds(0.3f);

            m_pP2MathMon.transform.DOLocalMoveY(-214, 0.3f);
            yield return new WaitForSeconds(0.4f);

            m_pP2MathMon.AnimationState.SetAnimation(0, "push_2phase", true);
            m_pP2MathMon.transform.localPosition = new Vector3(-550, -214, 0);
            m_pP2MathMon.transform.DOLocalMoveX(-360, 1f);
            m_TrP2Balloon.localPosition = new Vector3(-343.8f, -210, 0);
            m_TrP2Balloon.DORotate(new Vector3(0 , 0, -90), 1f);

            yield return new WaitForSeconds(0.8f);

            StartCoroutine(AlphaBalloon());

            m_pSoundManager.PlayFXSound(2);

            for (int i = 0; i < m_bP1TargetList.Count; i ++)
            {
                GameObject objLoad = m_TrP2objLoad.gameObject;
                // The clone is inactive like the template until SetActive below. It starts at the
                // spawn point at scale zero, then tweens to its Pos_i slot over 1.5 seconds and
                // grows over 0.5 seconds.
                GameObject objTemp = Instantiate(objLoad);
                objTemp.transform.SetParent(m_TrP2Control);
                objTemp.transform.localScale = Vector3.zero;
                objTemp.transform.position = m_TrP2SpawnPos.position;
                Vector3 pPos = m_TrP2SpawnPos.transform.Find("Pos_" + i).position;

                objTemp.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0, 0, Random.Range(-450, -630));
                objTemp.transform.DOMove(pPos, 1.5f);

                objTemp.SetActive(true);
                objTemp.GetComponentInChildren<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle2_2phase_button", true);
                DragObject pObj = objTemp.GetComponent<DragObject>();
                // The slot position is stored so a rejected drop can send the object back there.
                pObj.m_pBeforePos = pPos;

                pObj.pBeginDragEvent = BeginDrag;
                pObj.pDragEvent = OnDrag;
                pObj.pEndDragEvent = EndDrag;

                // The name suffix 0 or 1 is the column EndDrag parses, so the name carries the
                // size.
                if (m_bP1TargetList[i])
                {
                    objTemp.name = "object_" + 0;
                    objTemp.transform.DOScale(0.8f, 0.5f);
                    pObj.m_pBeforeScale = Vector3.one * 0.8f;
                }
                else
                {
                    objTemp.name = "object_" + 1;
                    objTemp.transform.DOScale(0.6f, 0.5f);
                    pObj.m_pBeforeScale = Vector3.one * 0.6f;
                }
            }

            yield return new WaitForSeconds(0.2f);
            m_pP2MathMon.AnimationState.SetAnimation(0, "idle_2phase", true);
        }

        /// <summary>
        /// Alpha falls by 0.03 every 0.03 seconds, so from 1 it stops just below zero after 34
        /// steps, about one second. Phase2StartAction restores white first.
        /// </summary>
        private IEnumerator AlphaBalloon()
        {
            Image pImage = m_TrP2Balloon.GetComponentInChildren<Image>();
            Color pColor = pImage.color;

            while(pColor.a > 0)
            {
                pColor.a -= 0.03f;
                pImage.color = pColor;
                yield return new WaitForSeconds(0.03f);
            }
        }

        /// <summary>
        /// Starts the column highlight and moves the object to last sibling so it draws above the
        /// others.
        /// </summary>
        public void BeginDrag(GameObject obj , Vector3 pPos)
        {
            m_objDragObject = obj;
            m_pDragPos = pPos;
            controlDragCo(true);
            obj.transform.SetAsLastSibling();

            m_pSoundManager.PlayFXSound(3); 
        }

        public void OnDrag(GameObject obj , Vector3 pPos)
        {
            m_objDragObject = obj;
            m_pDragPos = pPos;
        }

        public void EndDrag(GameObject obj , Vector3 pPos)
        {
            // The name must look like object_N, where N is a valid index into m_TrDrop; otherwise
            // int.Parse or the array index throws.
            string[] pName = obj.name.Split('_');
            int iColNum = int.Parse(pName[1]);
            bool bBig = iColNum == 0 ? true : false;

            // A drop counts if either the pointer or the object's own position passes
            // Utillity.CheckImagePos for the column matching its size.
            if (Utillity.CheckImagePos(pPos, (RectTransform)m_TrDrop[iColNum]) || Utillity.CheckImagePos(obj.transform.position, (RectTransform)m_TrDrop[iColNum]))
            {
                // The slot is the count of earlier drops of this size. For example, the third big
                // object goes to child 2 of col_0, so each column needs at least three slot
                // children.
                Transform pTr = m_TrDrop[iColNum].transform.GetChild(m_pDropList.FindAll(n => n == bBig).Count);
                obj.transform.position = pTr.position;
                m_pDropList.Add(bBig);
                obj.transform.GetComponentInChildren<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle2_2phase_no button", true);
                // Disabling DragObject keeps a placed object from being dragged again.
                obj.GetComponent<DragObject>().enabled = false;

                m_pSoundManager.PlayFXSound(4);

                // The round ends once every spawned object is placed.
                if (m_pDropList.Count >= m_bP1TargetList.Count)
                    StartCoroutine(Phase2CompleteAction());
                else
                {
                    m_pP2MathMon.AnimationState.SetAnimation(0, "get", true);
                    m_pP2MathMon.AnimationState.AddAnimation(0, "idle_2phase", true,1f);
                }
            }
            else
            {
                // A rejected object tweens back to its stored slot over 0.5 seconds.
                DragObject pObj = obj.GetComponent<DragObject>();
                obj.transform.DOMove(pObj.m_pBeforePos, 0.5f);
                Utillity.BackMovePause(0.5f);
                m_pP2MathMon.AnimationState.SetAnimation(0, "wrong", true);
                m_pP2MathMon.AnimationState.AddAnimation(0, "idle_2phase", true, 1f);
                m_pSoundManager.PlayFXSound(5);
            }
            controlDragCo(false);
        }

        private IEnumerator Phase2CompleteAction()
        {
            m_pP2MathMon.AnimationState.SetAnimation(0, "clear", true);
            yield return new WaitForSeconds(0.5f);
            m_icorrectNum++;
            OnCorrected.Invoke(m_icorrectNum);
        }

        /// <summary>
        /// True starts the highlight loop. False stops it and clears every column's alpha, so no
        /// highlight is left on when a drag ends mid-blink.
        /// </summary>
        private void controlDragCo(bool bAction)
        {
            if (bAction)
            {
                m_pOnDragCo = StartCoroutine(DragCO());
            }
            else
            {
                if (m_pOnDragCo != null)
                    StopCoroutine(m_pOnDragCo);

                Transform Tr = m_objGame.transform.Find("Phase_2/Drop");
                for (int i = 0; i < Tr.childCount; i++)
                {
                    Color pColor = Tr.GetChild(i).GetComponent<Image>().color;
                    pColor.a = 0;
                    Tr.GetChild(i).GetComponent<Image>().color = pColor;
                } 
            }
        }

        /// <summary>
        /// Each 0.6 second cycle shows the column under the drag at alpha 0.5 and the others at
        /// 0.2, then hides them all. Drop's children are matched to m_TrDrop by index, so their
        /// order must be col_0 then col_1.
        /// </summary>
        private IEnumerator DragCO()
        {
            Transform Tr = m_objGame.transform.Find("Phase_2/Drop");
            
            while (true)
            {
                for (int i = 0; i < Tr.childCount; i++)
                {
                    Color pColor = Tr.GetChild(i).GetComponent<Image>().color;

                    GameObject pObj = m_objDragObject;

                    if (Utillity.CheckImagePos(m_pDragPos, (RectTransform)m_TrDrop[i]) || 
                        Utillity.CheckImagePos(pObj.transform.position, (RectTransform)m_TrDrop[i]))
                    {
                        pColor.a = 0.5f;
                    }
                    else
                    {
                        pColor.a = 0.2f;
                    }
                    Tr.GetChild(i).GetComponent<Image>().color = pColor;
                }
                yield return new WaitForSeconds(0.3f);

                for (int i = 0; i < Tr.childCount; i++)
                {
                    Color pColor = Tr.GetChild(i).GetComponent<Image>().color;

                    pColor.a = 0;

                    Tr.GetChild(i).GetComponent<Image>().color = pColor;
                }
                yield return new WaitForSeconds(0.3f);
            }
        }

        /// <summary>
        /// The fade alpha rises by 0.03 per 0.03 seconds to opaque, about 34 steps. After a 0.5
        /// second hold the phases swap, and Phase2StartAction starts while the fade clears, so its
        /// one second wait overlaps the fade-out.
        /// </summary>
        private IEnumerator PhaseChange()
        {
            m_objGame.transform.Find("Fade").gameObject.SetActive(true);

            Image pImage = m_objGame.transform.Find("Fade").GetComponent<Image>();
            pImage.color = new Color(0 , 0, 0, 0);

            while(true)
            {
                Color pColor = pImage.color;
                pColor.a += 0.03f;
                pImage.color = pColor;
                if(pColor.a >= 1)
                    break;
                yield return new WaitForSeconds(0.03f);
            }

            yield return new WaitForSeconds(0.5f);

            m_objGame.transform.Find("Phase_1").gameObject.SetActive(false);
            m_objGame.transform.Find("Phase_2").gameObject.SetActive(true);

            StartCoroutine(Phase2StartAction());

            while (true)
            {
                Color pColor = pImage.color;
                pColor.a -= 0.03f;
                pImage.color = pColor;
                if (pColor.a <= 0)
                    break;
                yield return new WaitForSeconds(0.03f);
            }

            m_objGame.transform.Find("Fade").gameObject.SetActive(false);
        }

        public bool P2Test;
    }
}
