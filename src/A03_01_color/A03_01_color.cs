/*
 * Runs a two-phase color-and-shape activity on a UI canvas. In phase one, two road segments scroll
 * left under a Spine character. Each time a segment reaches a set offset the road stops, and the
 * player clicks the lane whose item has the wanted shape. A correct lane lets the road resume, so
 * the item is picked up and its color is recorded in m_pColorList. After seven pickups a fade
 * switches to phase two, which spawns one draggable object per recorded color; each must be
 * dropped on the column of its own color, and when all are placed m_icorrectNum rises and
 * OnCorrected is raised. SetQuiz resets everything to a fresh phase one and StartQuiz sets the
 * road running; both rely on the lookups BaseAwake does from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.ValvaNex.Kidmath.Activity;
using Sirenix.OdinInspector;
using DG.Tweening;

using Spine.Unity;
namespace A03_01_color
{
    /// <summary>
    /// A03_01_color.
    /// 자동차 Zip
    /// </summary>
    public class A03_01_color : ActivityBase
    {
        #region About Quiz

        /// <summary>
        /// Number of completed rounds. SetQuiz takes it modulo 3 to pick the shape, so rounds cycle
        /// Cube, Cylinder, Sphere. This class only ever increments it.
        /// </summary>
        int m_icorrectNum;
        /// <summary>
        /// Shape the player must collect this round. It is used as the index into each color's
        /// three sprites (0 cube, 1 cylinder, 2 sphere).
        /// </summary>
        eShapeType m_eShapeType;
        SoundManager m_pSoundManager;

        GameObject m_objGame;
        /// <summary>
        /// Set once the current road segment has stopped for its question; SettingQuiz clears it
        /// when a new segment comes up.
        /// </summary>
        bool m_bCurQuiz;
        /// <summary>
        /// Set once the item on the current segment has been picked up, so GetAction runs only once
        /// per segment.
        /// </summary>
        bool m_bGetAction;
        /// <summary>
        /// While true, LateUpdate scrolls the roads.
        /// </summary>
        public bool m_bMoveRoad;
        /// <summary>
        /// Indexed by eColorType: Blue, Red and Yellow, then Gray at index 3, which SetQuiz uses
        /// for the empty talk-bubble slots.
        /// </summary>
        public Sprite[] m_pSpCube;
        public Sprite[] m_pSpCylinder;
        public Sprite[] m_pSpSphere;
        SkeletonGraphic m_pMathSkeletonGraphic_P1;

        /// <summary>
        /// The two road segments that leapfrog each other. Each has three lane children whose index
        /// matches eColorType.
        /// </summary>
        Transform[] m_TrMoveRoad = new Transform[2];
        public float m_fMoveSpeed = 500f;
        /// <summary>
        /// World positions of road 0's three lanes, recorded once. Only their y values are used, to
        /// place the character on a lane, and horizontal scrolling does not change them.
        /// </summary>
        Vector3[] m_pRoadPos = new Vector3[3];
        /// <summary>
        /// Lane the character is on, 0 to 2. It starts on, and SetQuiz resets it to, the middle
        /// lane 1.
        /// </summary>
        int m_iCurPos = 1;
        /// <summary>
        /// Segment whose lane items GetCurItem reads and SettingQuiz fills; it switches when the
        /// other segment wraps.
        /// </summary>
        Transform m_pCurRoad;
        /// <summary>
        /// Color, and therefore lane index, of the item the player must reach.
        /// </summary>
        eColorType m_eTargetColor;
        /// <summary>
        /// Order matters: Blue, Red and Yellow equal lane and column indices 0 to 2, and Gray
        /// indexes the fourth sprite in each shape array.
        /// </summary>
        enum eColorType { Blue, Red, Yellow, Gray }
        enum eShapeType { Cube, Cylinder, Sphere }


        /// <summary>
        /// 초기화
        /// </summary>
        void BaseAwake()
        {
            // Caches the transforms both phases use through fixed hierarchy paths under "Activity
            // Canvas". If an object is renamed, Find returns null and the next access fails.
            m_objGame = GameObject.Find("Activity Canvas").gameObject;
            m_pSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
            m_TrMoveRoad[0] = m_objGame.transform.Find("Phase_1/Road/Road_0");
            m_TrMoveRoad[1] = m_objGame.transform.Find("Phase_1/Road/Road_1");
            m_bMoveRoad = false;
            m_TrMoveRoad[0].localPosition = Vector3.zero;
            // Road_1 starts one segment width (2055) right of Road_0, so the two form a continuous
            // strip; LateUpdate's wrap distance of 4110 is twice this width.
            m_TrMoveRoad[1].localPosition = new Vector3(2055, 0, 0);
            m_pCurRoad = m_TrMoveRoad[0];

            m_pMathSkeletonGraphic_P1 = m_objGame.transform.Find("Phase_1/MathMon").GetComponent<SkeletonGraphic>();
            for (int i = 0; i < 3; ++i)
            {
                // The lambda needs its own copy because the for-loop variable is shared by all
                // iterations; capturing i directly would pass 3 to every click.
                int iIndex = i;
                // The lane outlines double as buttons; clicking one sends the character to that
                // lane through ClickRoad.
                Button pButton = m_objGame.transform.Find("Phase_1/RoadOutLine/Road_" + i).GetComponent<Button>();
                pButton.onClick.AddListener(() => { ClickRoad(iIndex); });
            }

            for (int i = 0; i < 3; ++i)
            {
                m_pRoadPos[i] = m_pCurRoad.GetChild(i).transform.position;
            }

            //Phase2
            m_pMathSkeletonGraphic_P2 = m_objGame.transform.Find("Phase_2/MathMon").GetComponent<SkeletonGraphic>();
            m_objLoadObject = m_objGame.transform.Find("Phase_2/LoadObject").gameObject;
            // The template for phase-two objects stays hidden; Phase2StartAction clones it and
            // activates each copy.
            m_objLoadObject.SetActive(false);
            for (int i = 0; i < 3; ++i)
            {
                // Drop columns indexed like eColorType. EndDrag accepts an object only on the
                // column matching its color.
                m_TrDrop[i] = m_objGame.transform.Find("Phase_2/Drop/col_" + i);
            }
            m_TrControal = m_objGame.transform.Find("Phase_2/Controal");

        }


        #endregion
        #region Base Function
        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start()
        {
            BaseAwake();
        }
        /// <summary>
        /// Update this instance.
        /// </summary>
        private void Update()
        {

        }

        /// <summary>
        /// Sets the quiz.
        /// </summary>
        public override void SetQuiz()
        {
            // Clears the previous round's leftovers: collected colors, dropped colors and every
            // spawned phase-two object. Destroy is deferred to the end of the frame, so the
            // children stay in place while the loop indexes them.
            m_pColorList.Clear();
            m_pDropColorList.Clear();
            for (int i = 0; i < m_TrControal.childCount; ++i)
            {
                Destroy(m_TrControal.GetChild(i).gameObject);
            }
            // Pickup counter starts over; GetAction moves to phase two when it reaches 7.
            m_iP1_correctNum = 0;
            //Phase1
            m_bMoveRoad = false;
            // Stops looping sound 0, which StartQuiz and each resumed run switch on.
            m_pSoundManager.PlayFXSoundLoop(0, false);
            m_TrMoveRoad[0].localPosition = Vector3.zero;
            m_TrMoveRoad[1].localPosition = new Vector3(2055, 0, 0);
            m_pCurRoad = m_TrMoveRoad[0];
            m_iCurPos = 1;
            m_objGame.transform.Find("Fade").gameObject.SetActive(false);
            // Example: after four completed rounds, 4 % 3 = 1, so this round asks for cylinders.
            m_eShapeType = (eShapeType)(m_icorrectNum % 3);

            // Guarded because AnimationState may not exist yet at this point; the later calls
            // assume it does.
            if (m_pMathSkeletonGraphic_P1.AnimationState != null)
            {
                m_pMathSkeletonGraphic_P1.AnimationState.SetAnimation(0, "idle_1phase", true);
            }
            for (int i = 0; i < 3; ++i)
            {
                Image pClearItem = m_objGame.transform.Find("Phase_1/TalkBubble/Bubble_" + i + "/Need").GetComponent<Image>();
                // Each bubble's Need slot shows the gray version of the round's shape, marking
                // what is wanted.
                pClearItem.sprite = GetColorSprite(eColorType.Gray)[(int)m_eShapeType];
                pClearItem.SetNativeSize();
            }
            ShowTalkBubble(false);
            Vector3 pPos = m_pMathSkeletonGraphic_P1.transform.position;
            // Snaps the character to the middle lane's height, matching m_iCurPos = 1.
            pPos.y = m_pRoadPos[m_iCurPos].y;
            m_pMathSkeletonGraphic_P1.transform.position = pPos;
            OutLineShow(false);

            // Phase 1 is shown and phase 2 hidden; Phase2StartAction later swaps these.
            m_objGame.transform.Find("Phase_1").gameObject.SetActive(true);
            m_objGame.transform.Find("Phase_2").gameObject.SetActive(false);



        }


        /// <summary>
        /// Starts the quiz.
        /// </summary>
        public override void StartQuiz()
        {
            // Starts the scroll and the run loop, then fills the first segment with items through
            // SettingQuiz.
            m_bMoveRoad = true;
            m_pMathSkeletonGraphic_P1.AnimationState.SetAnimation(0, "run_1phase", true);
            m_pSoundManager.PlayFXSoundLoop(0, true);
            SettingQuiz();
        }

        /// <summary>
        /// Settings the quiz.
        /// </summary>
        void SettingQuiz()
        {
            //셔플
            List<int> pQuizList = new List<int>() { 0, 1, 2 };
            // To pick the target, the shuffled lanes are walked, the lane the character stands on
            // is skipped, and the first color not yet collected is taken. Example: with m_iCurPos
            // 1, shuffle [2, 0, 1] and nothing collected, lane 2 is taken and the target is
            // Yellow.
            Utillity.ShuffleNumber(pQuizList);

            bool bReset = true;
            for (int i = 0; i < 3; ++i)
            {
                if (m_iCurPos == pQuizList[i])
                {
                    continue;
                }
                if (!m_pColorList.Exists(n => (int)n == pQuizList[i]))
                {
                    bReset = false;
                    m_eTargetColor = (eColorType)pQuizList[i];
                    break;
                }
            }

            // Reached when every other lane's color is already collected; the first shuffled lane
            // not under the character is then used. Example: Blue and Yellow collected, m_iCurPos
            // 1, shuffle [1, 0, 2]; pQuizList[0] is 1, so the target becomes pQuizList[1] = 0,
            // Blue. Either way the target is never the current lane.
            if (bReset)
            {
                if (m_iCurPos == pQuizList[0])
                {
                    m_eTargetColor = (eColorType)pQuizList[1];
                }
                else
                {
                    m_eTargetColor = (eColorType)pQuizList[0];
                }
            }


            //이미지 세팅
            Image[] pCurItem = GetCurItem();
            List<Sprite> pCurColorList = GetCurColor(m_eTargetColor);
            // Only the target lane carries the wanted shape, drawn in that lane's color.
            pCurItem[(int)m_eTargetColor].sprite = pCurColorList[(int)m_eShapeType];

            //다른 셰이프 세팅
            List<int> pShapeList = new List<int>();
            // The two other shapes, shuffled, go one each to the two non-target lanes, so every
            // lane shows a different shape and only one matches.
            for (int i = 0; i < 3; ++i)
            {
                if (i == (int)m_eShapeType)
                {
                    continue;
                }
                pShapeList.Add(i);
            }
            Utillity.ShuffleNumber(pShapeList);
            for (int i = 0; i < pCurItem.Length; ++i)
            {
                if (i == (int)m_eTargetColor)
                {
                    continue;
                }
                List<Sprite> tmpColorList = GetCurColor((eColorType)i);
                // Lane i's item uses color i. RemoveAt(0) hands the next shape to the next lane,
                // so the two entries are used up exactly.
                pCurItem[i].sprite = tmpColorList[pShapeList[0]];
                pShapeList.RemoveAt(0);

            }
            for (int i = 0; i < pCurItem.Length; ++i)
            {
                pCurItem[i].SetNativeSize();
                // Reactivates items that GetAction hid on this segment's previous pass.
                pCurItem[i].gameObject.SetActive(true);
            }

            // Clearing both flags lets LateUpdate stop for the question and then do the pickup on
            // this segment.
            m_bCurQuiz = false;
            m_bGetAction = false;
        }
        #endregion
        #region AboutPhase
        /// <summary>
        /// Phase2s the start action.
        /// </summary>
        /// <returns>The start action.</returns>
        IEnumerator Phase2StartAction()
        {

            // Runs behind the fade from PhaseChange. It swaps the phases before its first yield,
            // runs the character in and makes it fall, then spills out the collected objects.
            m_pDropColorList.Clear();
            m_objGame.transform.Find("Phase_1").gameObject.SetActive(false);
            m_objGame.transform.Find("Phase_2").gameObject.SetActive(true);

            m_pMathSkeletonGraphic_P2.transform.localPosition = new Vector3(-1000, -333, 0);
            m_pMathSkeletonGraphic_P2.AnimationState.SetAnimation(0, "run_2phase", true);
            m_pSoundManager.PlayFXSoundLoop(0, true);

            // The move takes 1 s but the fall starts at 0.6 s, so the character slides the rest of
            // the way while falling.
            m_pMathSkeletonGraphic_P2.transform.DOLocalMoveX(-410, 1f);
            yield return new WaitForSeconds(0.6f);
            m_pMathSkeletonGraphic_P2.AnimationState.SetAnimation(0, "fall down_2phase", false);
            m_pSoundManager.PlayFXSoundLoop(0, false);
            m_pSoundManager.PlayFXSound(6);
            yield return new WaitForSeconds(0.4f);

            Sprite[] pSprite = null;
            Sprite[] pSprite_out = null;
            // Picks the filled and outline sprite arrays for the round's shape; both are indexed
            // by color.
            if (m_eShapeType == eShapeType.Cube)
            {
                pSprite = m_pSpCube;
                pSprite_out = m_pSpCube_OutLine;
            }
            else if (m_eShapeType == eShapeType.Cylinder)
            {
                pSprite = m_pSpCylinder;
                pSprite_out = m_pSpCylinder_OutLine;
            }
            else
            {
                pSprite = m_pSpSphere;
                pSprite_out = m_pSpSphere_OutLine;
            }

            // One object per pickup, normally seven. Object i flies from SpawnPos to its own
            // marker Pos_i, which is also where it returns after a missed drop.
            for (int i = 0; i < m_pColorList.Count; ++i)
            {
                GameObject pObj = Instantiate(m_objLoadObject);
                // The suffix is the color index; EndDrag parses it back to find the only column
                // that accepts this object.
                pObj.name = "object_" + (int)m_pColorList[i];
                pObj.transform.SetParent(m_TrControal);
                pObj.transform.localScale = Vector3.zero;
                pObj.transform.position = m_objGame.transform.Find("Phase_2/SpawnPos").position;
                Vector3 pBeforePos = m_objGame.transform.Find("Phase_2/SpawnPos/Pos_" + i).position;
                pObj.transform.DOScale(1.0f, 0.5f);
                pObj.transform.DOMove(pBeforePos, 1f);

                Transform pTrOutLine = pObj.transform.Find("OutLine");
                pTrOutLine.gameObject.SetActive(true);
                pTrOutLine.GetComponent<Image>().sprite = pSprite_out[(int)m_pColorList[i]];
                pTrOutLine.GetComponent<Image>().SetNativeSize();
                pObj.transform.Find("Base").GetComponent<Image>().sprite = pSprite[(int)m_pColorList[i]];
                pObj.transform.Find("Base").GetComponent<Image>().SetNativeSize();
                // An undropped object shows only its outline; the filled Base appears once it is
                // placed.
                pObj.transform.Find("Base").gameObject.SetActive(false);

                DragObject pDragObject = pObj.gameObject.AddComponent<DragObject>();
                pDragObject.m_pBeforePos = pBeforePos;
                pDragObject.pBeginDragEvent = new DragObject.EventDelegate(BeginDrag);
                pDragObject.pDragEvent = new DragObject.EventDelegate(OnDrag);
                // The drag callbacks report back to this class, which tracks the dragged object
                // and the latest position.
                pDragObject.pEndDragEvent = new DragObject.EventDelegate(EndDrag);

                pObj.SetActive(true);
            }
            yield return new WaitForSeconds(0.5f);
            // Idle is queued to follow the non-looping stand-up animation.
            m_pMathSkeletonGraphic_P2.AnimationState.SetAnimation(0, "stand up_2phase", false);
            m_pMathSkeletonGraphic_P2.AnimationState.AddAnimation(0, "idle_2phase", true, 0f);

        }
        #endregion
        #region Phase2 Function
        #region AboutDrag

        /// <summary>
        /// The object being dragged and the latest drag position, read by DragCO to highlight
        /// columns.
        /// </summary>
        GameObject m_objDragObject;
        Vector3 m_pDragPos;

        /// <summary>
        /// Begins the drag.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="pPos">P position.</param>
        public void BeginDrag(GameObject obj, Vector3 pPos)
        {
            m_objDragObject = obj;
            m_pDragPos = pPos;
            // Starts the column blink; EndDrag stops it.
            controlDragCo(true);
            // As the last sibling, the dragged object draws above the other spawned objects.
            obj.transform.SetAsLastSibling();
            m_pSoundManager.PlayFXSound(7);
        }

        /// <summary>
        /// Ons the drag.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="pPos">P position.</param>
        public void OnDrag(GameObject obj, Vector3 pPos)
        {
            // Only records state; the highlight loop in DragCO reads it.
            m_objDragObject = obj;
            m_pDragPos = pPos;
        }
        /// <summary>
        /// Ends the drag.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="pPos">P position.</param>
        public void EndDrag(GameObject obj, Vector3 pPos)
        {
            // The color index comes from the name set in Phase2StartAction, "object_" plus the
            // color.
            string strIndexNum = obj.name;
            string[] arrNum = strIndexNum.Split('_');
            int iindex = int.Parse(arrNum[1]);

            // A drop counts if either the drag position or the object's own position lies inside
            // the matching column's rectangle.
            if (Utillity.CheckImagePos(pPos, (RectTransform)m_TrDrop[iindex])
                || Utillity.CheckImagePos(obj.transform.position, (RectTransform)m_TrDrop[iindex]))
            {
                // The k-th object of a color goes to the column's k-th child slot, counted by how
                // many of that color were already dropped; for example, the third Red object lands
                // in slot 2. A column needs a child slot for every object of its color.
                Transform pTarget = m_TrDrop[iindex].transform.GetChild(m_pDropColorList.FindAll(n => (int)n == iindex).Count);
                obj.transform.position = pTarget.position;
                m_pDropColorList.Add((eColorType)iindex);
                obj.transform.Find("OutLine").gameObject.SetActive(false);
                obj.transform.Find("Base").gameObject.SetActive(true);
                obj.GetComponent<DragObject>().enabled = false;
                m_pSoundManager.PlayFXSound(9);
                // The phase ends when the dropped count reaches the number of spawned objects.
                if (m_pDropColorList.Count >= m_pColorList.Count)
                {
                    StartCoroutine(Phase2CompleteAction());
                }
                else
                {
                    m_pMathSkeletonGraphic_P2.AnimationState.SetAnimation(0, "jump_2phase", true);
                    m_pMathSkeletonGraphic_P2.AnimationState.AddAnimation(0, "idle_2phase", true, 0.8f);
                }
            }
            else
            {
                DragObject pDragObject = obj.GetComponent<DragObject>();
                // A miss tweens the object back to its spawn marker over 0.5 s.
                obj.transform.DOMove(pDragObject.m_pBeforePos, 0.5f);
                Utillity.BackMovePause(0.5f);
                m_pMathSkeletonGraphic_P2.AnimationState.SetAnimation(0, "wrong_2phase2", false);
                m_pMathSkeletonGraphic_P2.AnimationState.AddAnimation(0, "idle_2phase", true, 1.5f);
                m_pSoundManager.PlayFXSound(4);
            }
            // Runs on both branches, so the highlights clear after every drag.
            controlDragCo(false);
        }
        /// <summary>
        /// Phase2s the complete action.
        /// </summary>
        /// <returns>The complete action.</returns>
        IEnumerator Phase2CompleteAction()
        {
            // After a 0.5 s celebration the round counts as solved. The new m_icorrectNum goes out
            // through OnCorrected and also picks the next round's shape in SetQuiz.
            m_pSoundManager.PlayFXSound(10);
            m_pMathSkeletonGraphic_P2.AnimationState.SetAnimation(0, "jump_2phase", true);

            //정답 처리
            yield return new WaitForSeconds(0.5f);
            m_icorrectNum++;
            OnCorrected.Invoke(m_icorrectNum);
        }
        #endregion
        #endregion

        #region ChoiceAction
        /// <summary>
        /// Handle of the running DragCO, kept so it can be stopped.
        /// </summary>
        Coroutine m_pOnDragCo;
        /// <summary>
        /// 컨트롤 코루틴
        /// </summary>
        /// <param name="bAction">If set to <c>true</c> b action.</param>
        void controlDragCo(bool bAction)
        {
            // true starts highlighting for a drag; false stops it and makes every Drop child fully
            // transparent.
            if (bAction)
            {
                m_pOnDragCo = StartCoroutine(DragCO());
            }
            else
            {
                if (m_pOnDragCo != null)
                {
                    StopCoroutine(m_pOnDragCo);
                }
                Transform Tr = m_objGame.transform.Find("Phase_2/Drop");
                for (int i = 0; i < Tr.childCount; ++i)
                {
                    Color color = Tr.GetChild(i).GetComponent<Image>().color;
                    color.a = 0f;
                    Tr.GetChild(i).GetComponent<Image>().color = color;
                }
            }
        }

        /// <summary>
        /// Blinks the drop columns while a drag lasts. For 0.3 s, columns under the position or the
        /// dragged object show at alpha 0.5 and the rest at 0.2; then all go to 0 for 0.3 s. This
        /// repeats until controlDragCo(false) stops it.
        /// </summary>
        IEnumerator DragCO()
        {
            Transform Tr = m_objGame.transform.Find("Phase_2/Drop");
            while (true)
            {
                for (int i = 0; i < Tr.childCount; ++i)
                {
                    Color color = Tr.GetChild(i).GetComponent<Image>().color;
                    GameObject pObj = m_objDragObject;
                    // Drop child i is tested against m_TrDrop[i], so the two are expected to be in
                    // the same order.
                    if (Utillity.CheckImagePos(m_pDragPos, (RectTransform)m_TrDrop[i])
                    || Utillity.CheckImagePos(pObj.transform.position, (RectTransform)m_TrDrop[i]))
                    {
                        color.a = 0.5f;
                    }
                    else
                    {
                        color.a = 0.2f;
                    }
                    Tr.GetChild(i).GetComponent<Image>().color = color;
                }
                yield return new WaitForSeconds(0.3f);
                for (int i = 0; i < Tr.childCount; ++i)
                {
                    Color color = Tr.GetChild(i).GetComponent<Image>().color;
                    color.a = 0f;
                    Tr.GetChild(i).GetComponent<Image>().color = color;
                }
                yield return new WaitForSeconds(0.3f);
            }
        }
        #endregion

        #region Phase1 Function
        /// <summary>
        /// Gathers one color's sprites across the three shapes, indexed by eShapeType; SetQuiz uses
        /// it for the gray bubble sprites.
        /// </summary>
        Sprite[] GetColorSprite(eColorType eColorType)
        {
            Sprite[] pSprite = new Sprite[3];
            pSprite[0] = m_pSpCube[(int)eColorType];
            pSprite[1] = m_pSpCylinder[(int)eColorType];
            pSprite[2] = m_pSpSphere[(int)eColorType];

            return pSprite;
        }

        /// <summary>
        /// Shows the clickable outlines on every lane except the current one, or hides all of them.
        /// The current lane is left out because SettingQuiz never makes it the target.
        /// </summary>
        void OutLineShow(bool bShow)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (bShow && i == m_iCurPos)
                {
                    m_objGame.transform.Find("Phase_1/RoadOutLine/Road_" + i).gameObject.SetActive(false);
                    continue;
                }
                m_objGame.transform.Find("Phase_1/RoadOutLine/Road_" + i).gameObject.SetActive(bShow);
            }
        }

        /// <summary>
        /// Clicks the road.
        /// </summary>
        /// <param name="i">The index.</param>
        public void ClickRoad(int i)
        {
            // Records the chosen lane first; JumpAction then moves the character to that lane's
            // height and checks it against the target.
            m_iCurPos = i;
            StartCoroutine(JumpAction());
            m_pSoundManager.PlayFXSound(2);
        }

        IEnumerator JumpAction()
        {
            ShowTalkBubble(false);
            OutLineShow(false);
            m_pMathSkeletonGraphic_P1.AnimationState.SetAnimation(0, "jump_1phase", false);
            m_pSoundManager.PlayFXSound(3);
            yield return new WaitForSeconds(0.1f);
            // A 0.1-unit hop up over 0.2 s, then a 0.5 s move to the chosen lane's height.
            m_pMathSkeletonGraphic_P1.transform.DOMoveY(m_pMathSkeletonGraphic_P1.transform.position.y + 0.1f, 0.2f);
            yield return new WaitForSeconds(0.2f);
            m_pMathSkeletonGraphic_P1.transform.DOMoveY(m_pRoadPos[m_iCurPos].y, 0.5f);
            yield return new WaitForSeconds(0.5f);

            // Lane index equals color index, so a match means the character reached the item of
            // the wanted shape.
            if ((int)m_eTargetColor == m_iCurPos)
            {
                //그레이가 아닌경우
                m_pMathSkeletonGraphic_P1.AnimationState.SetAnimation(0, "jump_1phase", false);
                m_pSoundManager.PlayFXSound(3);
                yield return new WaitForSeconds(0.8f);
                m_pMathSkeletonGraphic_P1.AnimationState.SetAnimation(0, "run_1phase", true);
                m_pSoundManager.PlayFXSoundLoop(0, true);
                // Scrolling resumes, and LateUpdate reaches the pickup threshold with the
                // character on the target lane.
                m_bMoveRoad = true;
                ShowTalkBubble(true);
            }
            else
            {
                //그레이인 경우
                m_pMathSkeletonGraphic_P1.AnimationState.SetAnimation(0, "wrong_1phase", false);
                m_pSoundManager.PlayFXSound(4);
                yield return new WaitForSeconds(2f);
                m_pMathSkeletonGraphic_P1.AnimationState.SetAnimation(0, "idle_1phase", true);
                // A wrong lane offers the choice again, now from the lane just picked.
                OutLineShow(true);
                ShowTalkBubble(true, true);

            }
        }

        /// <summary>
        /// Shows only the bubble above the current lane, or hides all three. With Scale, the bubble
        /// pops from zero size over 0.5 s and plays sound 1; otherwise it appears at full size.
        /// </summary>
        void ShowTalkBubble(bool bShow, bool Scale = false)
        {
            if (bShow && Scale)
            {
                m_pSoundManager.PlayFXSound(1);
            }
            for (int i = 0; i < 3; ++i)
            {
                if (bShow && m_iCurPos == i)
                {
                    m_objGame.transform.Find("Phase_1/TalkBubble/Bubble_" + i).gameObject.SetActive(true);
                    if (Scale)
                    {
                        m_objGame.transform.Find("Phase_1/TalkBubble/Bubble_" + i).localScale = Vector3.zero;
                        m_objGame.transform.Find("Phase_1/TalkBubble/Bubble_" + i).DOScale(1, 0.5f);
                    }
                    else
                    {
                        m_objGame.transform.Find("Phase_1/TalkBubble/Bubble_" + i).localScale = Vector3.one;
                    }
                    continue;
                }
                m_objGame.transform.Find("Phase_1/TalkBubble/Bubble_" + i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Moves the roads and triggers the quiz and item pickup.
        /// </summary>
        public void LateUpdate()
        {
            // Each frame, both segments move left by m_fMoveSpeed local units per second. At the
            // default 500, a segment starting at 0 reaches the question point of -450 after 0.9 s.
            if (m_bMoveRoad)
            {
                for (int i = 0; i < 2; ++i)
                {
                    Vector3 pPos = m_TrMoveRoad[i].transform.localPosition;
                    pPos.x -= Time.deltaTime * m_fMoveSpeed;
                    m_TrMoveRoad[i].transform.localPosition = pPos;
                    // Thresholds in order: past -450 the road stops for the question, past -950
                    // the item is picked up, and past -2055 the segment has fully left and jumps
                    // ahead. Because of the else-if chain, a segment does at most one of these per
                    // frame.
                    if (!m_bCurQuiz && pPos.x < -450 / 1)
                    {
                        m_pSoundManager.PlayFXSoundLoop(0, false);
                        StartCoroutine(QuizAction());
                        m_bMoveRoad = false;
                        m_bCurQuiz = true;
                    }
                    else if (!m_bGetAction && pPos.x < -950)
                    {
                        StartCoroutine(GetAction());
                        m_bGetAction = true;
                    }
                    else if (pPos.x < -2055 / 1)
                    {
                        // Jumps two segment widths, so -2060 becomes 2050, directly after the
                        // other segment. That segment becomes current and gets new items from
                        // SettingQuiz.
                        pPos.x += 4110;
                        m_TrMoveRoad[i].transform.localPosition = pPos;
                        m_pCurRoad = (i == 0) ? m_TrMoveRoad[1] : m_TrMoveRoad[0];
                        SettingQuiz();
                    }
                }
            }
        }

        /// <summary>
        /// Same sprites as GetColorSprite but returned as a list; SettingQuiz uses it for the lane
        /// items.
        /// </summary>
        List<Sprite> GetCurColor(eColorType eColor)
        {
            List<Sprite> pList = new List<Sprite>();
            pList.Add(m_pSpCube[(int)eColor]);
            pList.Add(m_pSpCylinder[(int)eColor]);
            pList.Add(m_pSpSphere[(int)eColor]);

            return pList;
        }

        /// <summary>
        /// Item images of the current segment's three lanes; index equals lane, which equals color.
        /// </summary>
        Image[] GetCurItem()
        {
            Image[] pContainer = new Image[3];
            for (int i = 0; i < pContainer.Length; ++i)
            {
                pContainer[i] = m_pCurRoad.GetChild(i).Find("Item").GetComponent<Image>();
            }
            return pContainer;
        }

        /// <summary>
        /// Stops at the question: idle animation, a popped bubble over the current lane, and
        /// outlines on the other lanes for clicking.
        /// </summary>
        IEnumerator QuizAction()
        {
            m_pMathSkeletonGraphic_P1.AnimationState.SetAnimation(0, "idle_1phase", true);
            ShowTalkBubble(true, true);
            OutLineShow(true);

            yield break;
        }


        IEnumerator GetAction()
        {
            m_pSoundManager.PlayFXSound(9);
            m_pSoundManager.PlayFXSound(5);
            // A copy of the item flies to the bubble's Need slot while the original is hidden; the
            // copy is destroyed after 0.8 s.
            GameObject pObj = Instantiate(GetCurItem()[m_iCurPos].gameObject);
            pObj.name = "ObjFX";
            pObj.transform.SetParent(m_objGame.transform.Find("Phase_1/Fx"));
            pObj.transform.localScale = Vector3.one;
            pObj.transform.position = GetCurItem()[m_iCurPos].transform.position;
            pObj.transform.DOMove(m_objGame.transform.Find("Phase_1/TalkBubble/Bubble_" + m_iCurPos + "/Need").position, 0.5f);
            GetCurItem()[m_iCurPos].gameObject.SetActive(false);
            m_pMathSkeletonGraphic_P1.AnimationState.SetAnimation(0, "jump_1phase", true);
            // The pickup is counted and its color recorded for phase two; the order of
            // m_pColorList decides which Pos_i each object gets.
            m_iP1_correctNum++;
            m_pColorList.Add(m_eTargetColor);
            // The seventh pickup stops the road and hands over to PhaseChange.
            if (m_iP1_correctNum >= 7)
            {
                m_bMoveRoad = false;
                m_pSoundManager.PlayFXSoundLoop(0, false);
                yield return new WaitForSeconds(0.8f);
                StartCoroutine(PhaseChange());
            }
            else
            {
                yield return new WaitForSeconds(0.8f);
                m_pMathSkeletonGraphic_P1.AnimationState.SetAnimation(0, "run_1phase", true);
            }
            ShowTalkBubble(false);
            Destroy(pObj);
            yield break;
        }

        IEnumerator PhaseChange()
        {
            m_pSoundManager.PlayFXSoundLoop(0, false);
            // Fades to black in steps of 0.03 alpha every 0.03 s; 34 steps reach 1.02, about one
            // second. Phase two is set up while the screen is black, then the fade runs back down
            // and the overlay is hidden.
            m_objGame.transform.Find("Fade").gameObject.SetActive(true);
            Image pImage = m_objGame.transform.Find("Fade").GetComponent<Image>();
            pImage.color = new Color(0, 0, 0, 0);
            while (true)
            {
                Color pColor = pImage.color;
                pColor.a += 0.03f;
                pImage.color = pColor;
                if (pColor.a >= 1)
                {
                    break;
                }
                yield return new WaitForSeconds(0.03f);
            }
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(Phase2StartAction());
            while (true)
            {
                Color pColor = pImage.color;
                pColor.a -= 0.03f;
                pImage.color = pColor;
                if (pColor.a <= 0)
                {
                    break;
                }
                yield return new WaitForSeconds(0.03f);
            }
            m_objGame.transform.Find("Fade").gameObject.SetActive(false);

            yield break;
        }

        #endregion

        #region About Phase2
        /// <summary>
        /// Colors picked up in phase one, one entry per pickup, with duplicates allowed. They
        /// decide how many phase-two objects spawn and in which colors.
        /// </summary>
        List<eColorType> m_pColorList = new List<eColorType>();
        public Transform[] m_TrDrop = new Transform[3];
        SkeletonGraphic m_pMathSkeletonGraphic_P2;
        /// <summary>
        /// Colors already placed in phase two. The per-color counts pick the next slot in a column,
        /// and the total ends the phase.
        /// </summary>
        List<eColorType> m_pDropColorList = new List<eColorType>();
        /// <summary>
        /// Pickups in the current phase one; SetQuiz resets it.
        /// </summary>
        int m_iP1_correctNum;
        /// <summary>
        /// Outline sprites, indexed by color like the filled arrays.
        /// </summary>
        public Sprite[] m_pSpCube_OutLine;
        public Sprite[] m_pSpCylinder_OutLine;
        public Sprite[] m_pSpSphere_OutLine;
        /// <summary>
        /// Template cloned for each phase-two object; it needs "OutLine" and "Base" children.
        /// </summary>
        public GameObject m_objLoadObject;
        /// <summary>
        /// Parent of the spawned objects; SetQuiz destroys its children each round.
        /// </summary>
        public Transform m_TrControal;
        public bool m_bTest;
        #endregion
    }
}
