/*
 * Runs a shape-assembly puzzle on a Unity UI canvas: each round shows a picture, turns its parts
 * into draggable copies, and the player drops each copy onto a matching outlined slot. Awake
 * caches the canvas groups and maps quiz order to child indices. SetQuiz hides everything, and
 * StartQuiz then shows and animates the current round. Drag callbacks test the pointer against the
 * slots with CheckAniPos, and Update pulses the scale of a piece hovering over a valid slot. Once
 * every slot of the round holds its part, CompleteAction plays the mascot and object animations,
 * advances m_icorrectNum and raises OnCorrected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Random = UnityEngine.Random;

namespace A02_01_3Dshape
{
    public class A02_01_3Dshape : Com.ValvaNex.Kidmath.Activity.ActivityBase
    {
        /// <summary>
        /// Quiz order: m_icorrectNum counts through these values, and MAXCOUNT (seven) sizes the
        /// index table.
        /// </summary>
        private enum eQuiz
        {
            CAR = 0,
            HUMAN,
            MISSILE,
            ROCKET,
            DOG,
            HOURS,
            TRAIN,
            MAXCOUNT
        }

        /// <summary>
        /// Maps each eQuiz value to the index of the same-named child under Base; Silhouette,
        /// AniPos, SilhouettePos, BasePos and Ani are indexed with the same value, so their
        /// children must share that order.
        /// </summary>
        private int[] m_pChangeIndex = new int[(int)eQuiz.MAXCOUNT];

        private int m_icorrectNum;
        /// <summary>
        /// Child index of the current round; valid only while m_icorrectNum is below MAXCOUNT,
        /// since it indexes m_pChangeIndex directly.
        /// </summary>
        private int m_iCurIndex { get { return m_pChangeIndex[m_icorrectNum]; } }


        private SoundManager m_pSoundManager;
        private GameObject m_objGame;

        private Transform m_TrSilhouette;
        private Transform m_TrBase;
        private Transform m_TrAni;
        private Transform m_TrAniPos;

        private Transform m_TrBasePos;
        private Transform m_TrControl;
        private Transform m_TrSilhouettePos;

        /// <summary>
        /// Units of scale per second for the hover pulse in Update; at 1.0 a swing from 1.2 down to
        /// 0.8 takes about 0.4 s.
        /// </summary>
        private float m_fScaleSpeed = 1.0f;
        /// <summary>
        /// Hover pulse state: 0 just started, 1 shrinking, 2 growing; EndDragEvent resets it to 0.
        /// </summary>
        private int m_iScaleMode = 0;

        /// <summary>
        /// Set by DragEvent while the dragged piece is over a free matching slot, with m_objDrag
        /// holding that piece; Update reads both.
        /// </summary>
        private bool m_bDragCheck = false;
        private GameObject m_objDrag = null;

        private SkeletonGraphic m_pMathMon;

        private void FixedUpdate()
        {
        }

        private void Awake()
        {
            m_objGame = GameObject.Find("Activity Canvas");
            m_pSoundManager = (GameObject.Find("SoundManager")).GetComponent<SoundManager>();

            m_TrSilhouette = m_objGame.transform.Find("Silhouette");
            m_TrBase = m_objGame.transform.Find("Base");
            m_TrAni = m_objGame.transform.Find("Ani");
            m_TrAniPos = m_objGame.transform.Find("AniPos");
            m_TrBasePos = m_objGame.transform.Find("BasePos");
            m_TrControl = m_objGame.transform.Find("Controal");
            m_TrSilhouettePos = m_objGame.transform.Find("SilhouettePos");
            m_pMathMon = m_objGame.transform.Find("MathMon").GetComponent<SkeletonGraphic>();

            // Only the first seven children of Base are checked, and a quiz whose name is not
            // found keeps index 0.
            for (int i = 0; i < (int)eQuiz.MAXCOUNT; i++)
            {
                if (m_TrBase.GetChild(i).name == "Car")
                {
                    m_pChangeIndex[(int)eQuiz.CAR] = i;
                }
                if (m_TrBase.GetChild(i).name == "Dog")
                {
                    m_pChangeIndex[(int)eQuiz.DOG] = i;
                }
                if (m_TrBase.GetChild(i).name == "Hours")
                {
                    m_pChangeIndex[(int)eQuiz.HOURS] = i;
                }
                if (m_TrBase.GetChild(i).name == "Human")
                {
                    m_pChangeIndex[(int)eQuiz.HUMAN] = i;
                }
                if (m_TrBase.GetChild(i).name == "Missile")
                {
                    m_pChangeIndex[(int)eQuiz.MISSILE] = i;
                }
                if (m_TrBase.GetChild(i).name == "Rocket")
                {
                    m_pChangeIndex[(int)eQuiz.ROCKET] = i;
                }
                if (m_TrBase.GetChild(i).name == "Train")
                {
                    m_pChangeIndex[(int)eQuiz.TRAIN] = i;
                }
            }

            // Gives each part its own sorting order, interleaving the two groups from 10 upward:
            // part k of an AniPos group gets 10+2k and the matching SilhouettePos part gets 11+2k,
            // so SilhouettePos must have the same number of children per group as AniPos.
            for (int i = 0; i < m_TrAniPos.childCount; i++)
            {
                Canvas pCanvas = null;
                int iOrder = 10;

                for (int k = 0; k < m_TrAniPos.GetChild(i).childCount; k++)
                {
                    pCanvas = m_TrAniPos.GetChild(i).GetChild(k).gameObject.GetComponent<Canvas>();
                    pCanvas.overrideSorting = true;
                    pCanvas.sortingOrder = iOrder++;

                    pCanvas = m_TrSilhouettePos.GetChild(i).GetChild(k).gameObject.GetComponent<Canvas>();
                    pCanvas.overrideSorting = true;
                    pCanvas.sortingOrder = iOrder++;
                }
            }
        }

        /// <summary>
        /// With obj null, recolors every slot of the current SilhouettePos group; otherwise only
        /// obj's Image. White highlights the slots and gray is the resting tint.
        /// </summary>
        public void SilhouettePosChangeColor(GameObject obj, bool bWhite)
        {
            Color target = new Color();
            if (bWhite == true)
                target = Color.white;
            else
                target = Color.gray;


            if (obj == null)
            {
                for (int i = 0; i < m_TrSilhouettePos.GetChild(m_iCurIndex).childCount; i++)
                {
                    m_TrSilhouettePos.GetChild(m_iCurIndex).GetChild(i).GetComponent<Image>().color = target;
                }
            }
            else
            {
                obj.GetComponent<Image>().color = target;
            }
        }
        /// <summary>
        /// Hides every group and part, counting from Silhouette's children, so the other groups
        /// need at least as many. It then grays the current slots, parks the mascot off screen at x
        /// 1200 and shows the item box.
        /// </summary>
        public override void SetQuiz()
        {
            for (int i = 0; i < m_TrSilhouette.childCount; i++)
            {
                for (int k = 0; k < m_TrAniPos.GetChild(i).childCount; k++)
                    m_TrAniPos.GetChild(i).GetChild(k).gameObject.SetActive(false);

                m_TrSilhouette.GetChild(i).gameObject.SetActive(false);
                m_TrBase.GetChild(i).gameObject.SetActive(false);
                m_TrAniPos.GetChild(i).gameObject.SetActive(false);
            }

            SilhouettePosChangeColor(null, false);

            m_pMathMon.transform.localPosition = new Vector3(1200.0f, -319.0f);
            m_objGame.transform.Find("ItemBox").gameObject.SetActive(true);

        }

        /// <summary>
        /// Waits fTime, the length of the Base animation, then replaces the Base picture with loose
        /// draggable parts and plays the silhouette animation before showing the empty slots.
        /// </summary>
        private IEnumerator StartAni(float fTime)
        {
            yield return new WaitForSeconds(fTime);

            // The canvas object may be gone after the wait, so the round stops here instead of
            // touching destroyed objects.
            if (m_objGame == null)
                yield break;

            m_TrBase.GetChild(m_iCurIndex).gameObject.SetActive(false);

            List<DragObject> pList = new List<DragObject>();

            // Each BasePos part is cloned under Control at the same world position; the original
            // stays put, and its position is kept as the return point for a missed drop.
            for (int i = 0; i < m_TrBasePos.GetChild(m_iCurIndex).childCount; i++)
            {
                GameObject obj = m_TrBasePos.GetChild(m_iCurIndex).GetChild(i).gameObject;
                GameObject objone = GameObject.Instantiate(obj);

                objone.name = obj.name;
                objone.transform.SetParent(m_TrControl);
                objone.transform.localScale = Vector3.one;
                objone.transform.position = obj.transform.position;

                var pObj = objone.AddComponent<DragObject>();
                pObj.m_pBeforePos = obj.transform.position;
                pObj.pBeginDragEvent = BeginDragEvent;
                pObj.pDragEvent = DragEvent;
                pObj.pEndDragEvent = EndDragEvent;
                pObj.m_fDragScale = 1.2f;

                pList.Add(pObj);
            }

            var pSkeletonGraphic = m_TrSilhouette.GetChild(m_iCurIndex).GetComponent<SkeletonGraphic>();
            Utillity.SpineAniFirstFrame(pSkeletonGraphic, true, "animation", false);

            // Waits for the silhouette animation to finish before swapping it for the static slot
            // outlines.
            yield return new WaitForSeconds(pSkeletonGraphic.AnimationState.GetCurrent(0).AnimationEnd);

            if (m_objGame == null)
                yield break;

            m_TrSilhouette.GetChild(m_iCurIndex).gameObject.SetActive(false);
            m_TrSilhouettePos.GetChild(m_iCurIndex).gameObject.SetActive(true);
        }
        /// <summary>
        /// Lights all slots white while a piece is held; EndDragEvent turns them gray again.
        /// </summary>
        public void BeginDragEvent(GameObject obj, Vector3 pPos)
        {
            m_pSoundManager.PlayFXSound((int)SoundManager.eCardFXSoundType.CLICK);
            SilhouettePosChangeColor(null, true);
        }

        /// <summary>
        /// Blinks slots white then gray every 0.6 s. A null list blinks the whole current group;
        /// otherwise only the listed objects blink. An iGuideCount of zero or less repeats without
        /// end, while 3 gives three blinks, about 1.8 s.
        /// </summary>
        private IEnumerator SilhouetteGuide(int iGuideCount, List<GameObject> obj)
        {
            int iCount = 0;

            while (iGuideCount <= 0 || iGuideCount > 0 && iCount < iGuideCount)
            {
                yield return new WaitForSeconds(0.3f);

                if (obj == null)
                {
                    SilhouettePosChangeColor(null, true);
                }
                else
                {
                    for (int i = 0; i < obj.Count; i++)
                    {
                        SilhouettePosChangeColor(obj[i], true);
                    }
                }
                yield return new WaitForSeconds(0.3f);
                SilhouettePosChangeColor(null, false);

                iCount++;
            }

            yield break;
        }

        /// <summary>
        /// Called while dragging; records whether the piece is over a free matching slot so that
        /// Update can pulse its scale.
        /// </summary>
        public void DragEvent(GameObject obj, Vector3 pPos)
        {
            GameObject objc = CheckAniPos(obj, pPos);

            if (objc != null)
            {
                m_bDragCheck = true;
                m_objDrag = obj;
            }
            else
            {
                m_bDragCheck = false;
                m_objDrag = null;
            }
        }
        /// <summary>
        /// On a miss, the piece tweens back over 0.5 s to its recorded spot. On a hit, the clone is
        /// destroyed, the matched AniPos part is shown and the SilhouettePos outline with the same
        /// name is hidden. Either way, the pulse restarts from mode 0 and completion is checked.
        /// </summary>
        public void EndDragEvent(GameObject obj, Vector3 pPos)
        {
            SilhouettePosChangeColor(null, false);

            
            GameObject objc = CheckAniPos(obj, pPos);
            if (objc == null)
            {
                m_objDrag = null;
                obj.transform.DOMove(obj.GetComponent<DragObject>().m_pBeforePos, 0.5f);
                Utillity.BackMovePause(0.5f);

                m_pSoundManager.PlayFXSound((int)SoundManager.eCardFXSoundType.BACK);
            }
            else
            {
                m_pSoundManager.PlayFXSound((int)SoundManager.eCardFXSoundType.SUCCESS);

                GameObject.Destroy(obj);
                objc.SetActive(true);


                Transform pParent = m_TrSilhouettePos.GetChild(m_iCurIndex);
                for (int i = 0; i < pParent.childCount; i++)
                {
                    if (pParent.GetChild(i).name == objc.name)
                    {
                        pParent.GetChild(i).gameObject.SetActive(false);
                        break;
                    }
                }
            }

            m_iScaleMode = 0;

            CheckComplete();
        }

        /// <summary>
        /// The round is complete once every part of the current AniPos group is active, which
        /// happens only when each slot has been filled by a drop.
        /// </summary>
        public void CheckComplete()
        {
            bool bComp = true;
            for (int i = 0; i < m_TrAniPos.GetChild(m_iCurIndex).childCount; i++)
            {
                if (m_TrAniPos.GetChild(m_iCurIndex).GetChild(i).gameObject.activeSelf == false)
                {
                    bComp = false;
                    break;
                }
            }

            if (bComp == true)
            {
                StartCoroutine(CompleteAction());
            }
        }
        /// <summary>
        /// Runs the reward sequence: the mascot runs in to x 230 over 2 s, plays clear for 0.7 s,
        /// then turns and runs back to 1200; one second into the return run, the object's sound
        /// plays.
        /// </summary>
        private IEnumerator CompleteAction()
        {
            m_objGame.transform.Find("ItemBox").gameObject.SetActive(false);

            m_pMathMon.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            m_pMathMon.AnimationState.SetAnimation(0, "A02_01_run", true);
            m_pMathMon.transform.DOLocalMoveX(230.0f, 2.0f);

            yield return new WaitForSeconds(2.0f);

            m_pMathMon.AnimationState.SetAnimation(0, "A02_01_clear", false);

            yield return new WaitForSeconds(0.7f);

            m_pMathMon.AnimationState.SetAnimation(0, "A02_01_run", true);
            m_pMathMon.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            m_pMathMon.transform.DOLocalMoveX(1200.0f, 2.0f);

            yield return new WaitForSeconds(1.0f);

            // Compares the quiz number, not the child index; several quizzes share one sound.
            if (m_icorrectNum == (int)eQuiz.CAR || m_icorrectNum == (int)eQuiz.TRAIN)
                m_pSoundManager.PlayFXSound((int)SoundManager.eCardFXSoundType.AC1_TRAIN_CAR);
            else if (m_icorrectNum == (int)eQuiz.ROCKET || m_icorrectNum == (int)eQuiz.DOG)
                m_pSoundManager.PlayFXSound((int)SoundManager.eCardFXSoundType.AC1_ROCKET_DOG);
            else if (m_icorrectNum == (int)eQuiz.HUMAN)
                m_pSoundManager.PlayFXSound((int)SoundManager.eCardFXSoundType.AC1_HUMAN);
            else if (m_icorrectNum == (int)eQuiz.MISSILE)
                m_pSoundManager.PlayFXSound((int)SoundManager.eCardFXSoundType.AC1_MISSILE);
            else if (m_icorrectNum == (int)eQuiz.HOURS)
                m_pSoundManager.PlayFXSound((int)SoundManager.eCardFXSoundType.AC1_CLOCK);

            // Replaces the assembled parts with the full object animation.
            m_TrAni.GetChild(m_iCurIndex).gameObject.SetActive(true);
            m_TrAniPos.GetChild(m_iCurIndex).gameObject.SetActive(false);

            var pSkeletonGraphic = m_TrAni.GetChild(m_iCurIndex).GetComponent<SkeletonGraphic>();
            pSkeletonGraphic.AnimationState.SetAnimation(0, "animation", false);

            // Returns 0.5 s before the animation ends, so the next round is signalled while it is
            // still playing.
            yield return new WaitForSeconds(pSkeletonGraphic.AnimationState.GetCurrent(0).AnimationEnd - 0.5f);

            if (m_objGame == null)
                yield break;

            // Moves to the next quiz in eQuiz order and reports the new count.
            m_icorrectNum++;
            OnCorrected.Invoke(m_icorrectNum);
        }

        /// <summary>
        /// Returns the first hidden slot in the current AniPos group that lies under the pointer
        /// and matches the dragged piece's name, or null.
        /// </summary>
        public GameObject CheckAniPos(GameObject obj, Vector3 pPos)
        {
            GameObject objc = null;

            // Names are split on '_'. When both names have more than two segments and their first
            // two segments are longer than one character, only those two must match, so "ab_cd_1"
            // can fill "ab_cd_2"; otherwise the full names must be equal.
            string[] pStr = (obj.name).Split('_');

            Transform pParent = m_TrAniPos.transform.GetChild(m_iCurIndex);

            Vector3 localpos = m_TrAniPos.InverseTransformPoint(pPos);

            // A second test point, raised by the piece's m_fGapY in world space, lets the upper
            // part of the piece also count as being over the slot.
            float fgapy = obj.GetComponent<DragObject>().m_fGapY;
            Vector3 headpos = pPos;
            headpos.y += fgapy;
            Vector3 localpos2 = m_TrAniPos.InverseTransformPoint(headpos);

            for (int i = 0; i < pParent.childCount; i++)
            {
                RectTransform pRect = pParent.GetChild(i).GetComponent<RectTransform>();

                // Active parts have already been placed, so only hidden slots can take a piece.
                if (pRect.gameObject.activeSelf == true)
                    continue;

                string[] pStrChild = (pRect.name).Split('_');

                // Hit boxes are at least 200 by 200 units: a slot sized 80 by 300 gets
                // half-extents of 100 and 150. The bounds are strict, so a point exactly on an
                // edge misses.
                float fHalfWidth = pRect.sizeDelta.x * 0.5f;
                if (fHalfWidth < 100.0f)
                {
                    fHalfWidth = 100.0f;
                }
                float fLeft = pRect.localPosition.x - fHalfWidth;
                float fRight = pRect.localPosition.x + fHalfWidth;

                float fHalfHeight = pRect.sizeDelta.y * 0.5f;
                if (fHalfHeight < 100.0f)
                {
                    fHalfHeight = 100.0f;
                }
                float fBottom = pRect.localPosition.y - fHalfHeight;
                float fTop = pRect.localPosition.y + fHalfHeight;

                // x is tested with the pointer only, while y passes if either the pointer or the
                // raised point is inside.
                if (localpos.x > fLeft && localpos.x < fRight)
                {
                    if ((localpos.y > fBottom && localpos.y < fTop) || localpos2.y > fBottom && localpos2.y < fTop)
                    {
                        if (pStr.Length > 2 && pStrChild.Length > 2 && pStr[0].Length > 1 && pStr[1].Length > 1 && pStrChild[0].Length > 1 && pStrChild[1].Length > 1)
                        {
                            if (pStr[0] == pStrChild[0] && pStr[1] == pStrChild[1])
                            {
                                objc = pRect.gameObject;
                                break;
                            }
                        }
                        else if (pRect.name == obj.name)
                        {
                            objc = pRect.gameObject;
                            break;
                        }
                    }
                }
            }
            return objc;
        }

        /// <summary>
        /// Shows the current AniPos group, whose parts stay hidden from SetQuiz, and the Base
        /// picture. It then plays the Base animation and schedules StartAni for when that animation
        /// ends.
        /// </summary>
        public override void StartQuiz()
        {
            m_pSoundManager.PlayFXSound((int)SoundManager.eCardFXSoundType.PICK);

            m_TrAniPos.GetChild(m_iCurIndex).gameObject.SetActive(true);
            m_TrBase.GetChild(m_iCurIndex).gameObject.SetActive(true);

            var pSkeletonGraphic = m_TrBase.GetChild(m_iCurIndex).GetComponent<SkeletonGraphic>();
            pSkeletonGraphic.AnimationState.SetAnimation(0, "animation", false);

            Utillity.SpineAniFirstFrame(pSkeletonGraphic, true, string.Empty, false);

            float time = pSkeletonGraphic.AnimationState.GetCurrent(0).animationEnd;

            StartCoroutine(StartAni(time));
        }

        private void Start()
        {
        }

        /// <summary>
        /// While a piece hovers over a matching slot, its scale swings between about 0.8 and 1.2;
        /// once it leaves the slot, this method stops changing the scale.
        /// </summary>
        private void Update()
        {
            if (m_bDragCheck == true && m_objDrag != null)
            {

                // The first hovering frame only switches to shrinking.
                if (m_iScaleMode == 0)
                {
                    m_iScaleMode = 1;
                }
                else if (m_iScaleMode == 1)
                {
                    float scale = m_objDrag.transform.localScale.x;
                    scale -= Time.deltaTime * m_fScaleSpeed;

                    m_objDrag.transform.localScale = Vector3.one * scale;

                    if (scale < 0.8f)
                        m_iScaleMode = 2;
                }
                else
                {
                    float scale = m_objDrag.transform.localScale.x;
                    scale += Time.deltaTime * m_fScaleSpeed;

                    m_objDrag.transform.localScale = Vector3.one * scale;

                    if (scale > 1.2f)
                        m_iScaleMode = 1;
                }
            }

        }
    }
}
