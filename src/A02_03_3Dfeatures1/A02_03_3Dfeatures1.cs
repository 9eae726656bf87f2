/*
 * Runs a stacking round. A base stack of fixed height is built under DropObject, and stackable
 * blocks plus Sphere and CylinderSide fillers are scattered over a nine-slot grid for dragging.
 * SetQuiz clears the previous pieces and calls SettingObject, which picks the blocks, sets
 * m_iTargetNum and hooks BeginDrag, Drag and EndDrag into each clone's DragObject. EndDrag stacks
 * a Cube or CylinderStand dropped over DragCol and sends every other piece back. When
 * m_iMathHeight reaches m_iTargetNum, CompleteAction plays the Mathmon jump and eat sequence and
 * reports through OnCorrected, while StartQuiz separately plays Mathmon's entrance and the
 * Image_Beaf path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Com.ValvaNex.Kidmath.Activity;
using Spine.Unity;

namespace A02_03_3Dfeatures1
{
    public class A02_03_3Dfeatures1 : ActivityBase
    {
        int m_icorrectNum = 0;

        SoundManager m_pSoundManager;
        GameObject m_objGame;

        SkeletonGraphic m_pMathmon_SkeletonGraphic;
        Animator m_pMathmon_Animator;

        Transform m_TrObjectPos;
        Transform m_TrDragCol;

        Transform m_TrControl;
        Transform m_TrDropObject;

        DOTweenPath m_pImage_Beaf;


        /// <summary>
        /// Vertical distance per height unit in the stack; a piece lands at m_iMathHeight times
        /// 73.5, so the third unit starts at 147.
        /// </summary>
        float m_fGap = 73.5f;
        /// <summary>
        /// Current stack height in units: the base built by SettingObject plus every block dropped
        /// since.
        /// </summary>
        int m_iMathHeight = 0;

        /// <summary>
        /// Base height for each round, indexed by the correct-answer count through m_iCurBaseFloor.
        /// </summary>
        List<int> m_pBaseFloor = new List<int> { 3, 2, 1 };

        /// <summary>
        /// Stack height that ends the round: the base plus all draggable blocks, so it is reached
        /// only after every Cube and CylinderStand has been placed.
        /// </summary>
        int m_iTargetNum = 0;

        int m_iCurBaseFloor
        {
            get
            {
                // After the three listed rounds the base is 0, so every stacked unit must be
                // dragged.
                if (m_icorrectNum >= m_pBaseFloor.Count)
                    return 0;
                else
                    return m_pBaseFloor[m_icorrectNum];
            }
        }

        private void Awake()
        {
 
            m_objGame = GameObject.Find("Activity Canvas");

            m_pSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();

            m_pMathmon_SkeletonGraphic = m_objGame.transform.Find("Mathmon").GetComponent<SkeletonGraphic>();
            m_pMathmon_Animator = m_objGame.transform.Find("Mathmon").GetComponent<Animator>();

            m_TrObjectPos = m_objGame.transform.Find("ObjectPos");
            m_TrDragCol = m_objGame.transform.Find("DragCol");

            m_TrControl = m_objGame.transform.Find("Control");
            m_TrDropObject = m_objGame.transform.Find("DropObject");

            m_pImage_Beaf = m_objGame.transform.Find("Image_Beaf").GetComponent<DOTweenPath>();

            m_iMathHeight = 0;

            // ObjectList only holds templates that are cloned, so it stays hidden along with the
            // grid and the drop zone.
            m_objGame.transform.Find("ObjectList").gameObject.SetActive(false);
            m_objGame.transform.Find("ObjectPos").gameObject.SetActive(false);
            m_objGame.transform.Find("DragCol").gameObject.SetActive(false);
        }

        void Start()
        {
  
        }

        public override void SetQuiz()
        {
            m_iMathHeight = 0;

            for (int a = 0; a < m_TrControl.childCount; a++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed and this
                // loop reaches every child.
                Destroy(m_TrControl.GetChild(a).gameObject);
            }

            for (int a = 0; a < m_TrDropObject.childCount; a++)
            {
                Destroy(m_TrDropObject.GetChild(a).gameObject);
            }

            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "run", true);
            m_pMathmon_Animator.SetTrigger("Reset");


            // Control takes Mathmon's sibling index here, and CompleteAction does the opposite
            // move, changing the draw order of the two between building and finishing.
            int iMathMosterIndex = m_pMathmon_Animator.transform.GetSiblingIndex();

            m_TrControl.SetSiblingIndex(iMathMosterIndex);

            SettingObject();
        }

        public void SettingObject()
        {
            int iAllHeight = 0;

            List<GameObject> ListObjectData = new List<GameObject>();

            Transform TrObjectList = m_objGame.transform.Find("ObjectList");

            List<GameObject> pList = new List<GameObject>();
            pList.Add(TrObjectList.transform.Find("Cube_2").gameObject);
            pList.Add(TrObjectList.transform.Find("Cube_1").gameObject);
            pList.Add(TrObjectList.transform.Find("CylinderStand_2").gameObject);
            pList.Add(TrObjectList.transform.Find("CylinderStand_1").gameObject);

            // Swaps each entry with a randomly chosen one to shuffle the four stackable templates.
            for (int a = 0; a < pList.Count; a++)
            {
                GameObject pData = pList[a];

                int rnd = Random.Range(0, pList.Count);

                pList[a] = pList[rnd];
                pList[rnd] = pData;

            }

            List<GameObject> TrControOject = new List<GameObject>();
            int iCalHeight = 0;
            // Cycles through the templates: first fills the base exactly, skipping any piece that
            // would overshoot it, then queues draggable blocks until base plus queued height
            // reaches 5 or more. Example: base 3 with order Cube_2, Cube_1, CylinderStand_2 gives
            // a base of 2+1 and one 2-high block, so the target is 5.
            for (int a = 0; a < 100; a++)
            {
                int iIndex = a % pList.Count;
                Transform TrObject = pList[iIndex].transform;

                string[] sName = TrObject.name.Split('_');
                // A piece's height in units is the number after the underscore in its template
                // name.
                int iHeight = System.Convert.ToInt32(sName[1]);

                if (iCalHeight != m_iCurBaseFloor)
                {
                    if (m_iCurBaseFloor < iCalHeight + iHeight)
                        continue;

                    TrControOject.Add(TrObject.gameObject);

                    iCalHeight += iHeight;
                }
                else
                {
                    // Two-high blocks go first so each finds a free slot with a free slot below it.
                    ListObjectData.Insert(iHeight == 2 ? 0 : ListObjectData.Count, TrObject.gameObject);

                    iAllHeight += iHeight;

                    if (iAllHeight + m_iCurBaseFloor >= 5)
                        break;
                }
            }

            // Can exceed 5: a base of 2 followed by two 2-high blocks gives 2+4 = 6.
            m_iTargetNum = iAllHeight + m_iCurBaseFloor;

            List<GameObject> pList1x0 = new List<GameObject>();
            pList1x0.Add(TrObjectList.transform.Find("CylinderSide_1").gameObject);
            pList1x0.Add(TrObjectList.transform.Find("Sphere_1").gameObject);


            // Fillers alternate CylinderSide_1 and Sphere_1 so block units plus fillers equal the
            // nine grid slots; base 3 with one 2-high block adds 7 fillers.
            for (int a = 0; a < 9 - iAllHeight; a++)
            {
                GameObject pGodData = pList1x0[a % pList1x0.Count].gameObject;
                ListObjectData.Add(pGodData);
            }

            // Base pieces are stacked from y 0 with dragging off and a bottom-center pivot,
            // leaving m_iMathHeight equal to the base height.
            for (int a = 0; a < TrControOject.Count; a++)
            {
                GameObject Tr = Instantiate(TrControOject[a]);
                Tr.name = TrControOject[a].name;

                string[] sName = Tr.name.Split('_');
                int iHeight = System.Convert.ToInt32(sName[1]);

                Tr.GetComponent<DragObject>().enabled = false;

                Tr.transform.SetParent(m_TrDropObject);
                Tr.transform.localScale = Vector3.one;
                Tr.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0f);

                Tr.transform.localPosition = new Vector3(0, m_iMathHeight * m_fGap);

                m_iMathHeight += iHeight;
            }

            List<int> listNum = new List<int>();
            for (int a = 0; a < 9; a++)
            {
                listNum.Add(a);
            }
            Utillity.ShuffleNumber(listNum);

            // Marks taken grid slots; each piece takes the first free slot in the shuffled order.
            bool[] bMix = new bool[9];

            for (int a = 0; a < ListObjectData.Count; a++)
            {
                Transform TrObject = ListObjectData[a].transform;
                string[] sName = TrObject.name.Split('_');
                int iHeight = System.Convert.ToInt32(sName[1]);

                int iMixNum = 0;

                for (int b = 0; b < listNum.Count; b++)
                {
                    iMixNum = listNum[b];

                    if (bMix[iMixNum] == true)
                        continue;

                    if (iHeight == 2)
                    {
                        // A 2-high piece also needs the slot three places later to be free, and is
                        // placed halfway between the two slot positions.
                        int iPlus = iMixNum + 3;

                        if (iPlus >= bMix.Length)
                            continue;
                        if (bMix[iPlus] == true)
                            continue;

                        bMix[iMixNum] = true;
                        bMix[iPlus] = true;

                        GameObject Tr = Instantiate(ListObjectData[a]);
                        Tr.name = ListObjectData[a].name;

                        Tr.transform.SetParent(m_TrControl);
                        // Clones start at scale zero before their DOTweenAnimation plays;
                        // m_pBeforePos is where EndDrag sends a refused piece.
                        Tr.transform.localScale = Vector3.zero;


                        Vector3 pTrOkPos = (m_TrObjectPos.GetChild(iMixNum).position + m_TrObjectPos.GetChild(iPlus).position) * 0.5f;

                        Tr.transform.position = pTrOkPos;
                        Tr.GetComponent<DOTweenAnimation>().DOPlay();

                        DragObject pDragObject = Tr.GetComponent<DragObject>();
                        pDragObject.m_pBeforePos = pTrOkPos;
                        pDragObject.m_fDragScale = 1.2f;

                        pDragObject.pBeginDragEvent = BeginDrag;
                        pDragObject.pDragEvent = Drag;
                        pDragObject.pEndDragEvent = EndDrag;

                        break;
                    }
                    else
                    {
                        bMix[iMixNum] = true;

                        GameObject Tr = Instantiate(ListObjectData[a]);
                        Tr.name = ListObjectData[a].name;

                        Tr.transform.SetParent(m_TrControl);
                        Tr.transform.localScale = Vector3.zero;

                        Vector3 pTrOkPos = m_TrObjectPos.GetChild(iMixNum).position;

                        Tr.transform.position = pTrOkPos;
                        Tr.GetComponent<DOTweenAnimation>().DOPlay();

                        DragObject pDragObject = Tr.GetComponent<DragObject>();
                        pDragObject.m_pBeforePos = pTrOkPos;
                        pDragObject.m_fDragScale = 1.2f;

                        pDragObject.pBeginDragEvent = BeginDrag;
                        pDragObject.pDragEvent = Drag;
                        pDragObject.pEndDragEvent = EndDrag;

                        break;
                    }
                }
            }

        }

        public void BeginDrag(GameObject obj, Vector3 pPos)
        {
            m_pSoundManager.PlayFXSound(6);
             
            Transform TrDragCol = m_objGame.transform.Find("DragCol");

            DOTweenAnimation pDragCol = TrDragCol.GetComponent<DOTweenAnimation>();

            TrDragCol.gameObject.SetActive(true);

            // If the pointer is already over DragCol, its tween is paused and its image set to
            // white; otherwise the tween is played when hasOnPlay is false.
            if (Utillity.CheckImagePos(pPos, (RectTransform)TrDragCol) == true)
            {
                pDragCol.DOPause();
                TrDragCol.GetComponent<Image>().color = Color.white;
            }
            else if (pDragCol.hasOnPlay == false)
            {
                TrDragCol.GetComponent<DOTweenAnimation>().DOPlay();
            }
        }

        public void Drag(GameObject obj, Vector3 pPos)
        {

        }

        public void EndDrag(GameObject obj, Vector3 pPos)
        {
            m_objGame.transform.Find("DragCol").gameObject.SetActive(false);

            string[] sName = obj.name.Split('_');

            // Sphere and CylinderSide pieces are never stacked; they and any block dropped outside
            // DragCol return to m_pBeforePos over 0.5 s with sound 7.
            if (sName[0] != "Sphere" && sName[0] != "CylinderSide")
            {
                if (Utillity.CheckImagePos(pPos, (RectTransform)m_TrDragCol) == true)
                {
                    obj.GetComponent<DragObject>().enabled = false;

                    obj.transform.SetParent(m_TrDropObject);

                    obj.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0f);

                    // The block sits on top of the stack: with m_iMathHeight 3 its bottom is at
                    // 220.5, and a height of 2 raises the count to 5.
                    obj.transform.localPosition = new Vector3(0, m_iMathHeight * m_fGap);

                    int iHeight = System.Convert.ToInt32(sName[1]);

                    m_iMathHeight += iHeight;

                    if (m_iMathHeight == m_iTargetNum)
                    {
                        // Every piece left in Control loses dragging once the target is met, so no
                        // further drop can change the height.
                        for (int a = 0; a < m_TrControl.childCount; a++)
                        {
                            m_TrControl.GetChild(a).GetComponent<DragObject>().enabled = false;
                        }

                        StartCoroutine(CompleteAction());
                    }

                    m_pSoundManager.PlayFXSound(5);
                }
                else
                {
                    obj.transform.DOMove(obj.GetComponent<DragObject>().m_pBeforePos, 0.5f);
                    Utillity.BackMovePause(0.5f);

                    m_pSoundManager.PlayFXSound(7);
                }
            }
            else
            {
                obj.transform.DOMove(obj.GetComponent<DragObject>().m_pBeforePos, 0.5f);
                Utillity.BackMovePause(0.5f);

                m_pSoundManager.PlayFXSound(7);
            }
        }

        IEnumerator CompleteAction()
        {
            m_pMathmon_Animator.transform.SetSiblingIndex(m_TrControl.GetSiblingIndex());

            // A stack of 5 uses Jump1, and any other target, such as 6, uses Jump2.
            if (m_iMathHeight == 5)
                m_pMathmon_Animator.SetTrigger("Jump1");
            else
                m_pMathmon_Animator.SetTrigger("Jump2");

            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "jump", true);
            m_pSoundManager.PlayFXSound(3);

            yield return new WaitForSeconds(1f);
            if (m_objGame == null)
                yield break;

            m_pSoundManager.PlayFXSound(3);

            yield return new WaitForSeconds(1f);
            // After the later waits the coroutine stops if the Mathmon SkeletonGraphic has been
            // destroyed.
            if(m_pMathmon_SkeletonGraphic == null)
                yield break;

            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "get", false);

            yield return new WaitForSeconds(0.8f);
            if (m_pMathmon_SkeletonGraphic == null)
                yield break;

            m_pSoundManager.PlayFXSound(8);
            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "eat", true);

            // The beef image is hidden as eating starts; StartQuiz shows it again and restarts its
            // path.
            m_pImage_Beaf.gameObject.SetActive(false);


            m_icorrectNum++;

            OnCorrected.Invoke(m_icorrectNum);
        }

        public override void StartQuiz()
        {
            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "run", true);

            StartCoroutine(StartAction());

            m_pImage_Beaf.gameObject.SetActive(true);
            m_pImage_Beaf.DORestart();
        }

        IEnumerator StartAction()
        {
            // Footsteps loop for 1.5 s after the Start trigger, then stop with sound 2 and the
            // stop animation, and idle2 loops 1.15 s later.
            yield return new WaitForSeconds(0.5f);

            m_pMathmon_Animator.SetTrigger("Start");

            m_pSoundManager.PlayFootSound(true, 0f, new int[] { 0, 1 });

            yield return new WaitForSeconds(1.5f);
            if (m_objGame == null)
                yield break;

            m_pSoundManager.PlayFootSound(false, 0f, null);

            m_pSoundManager.PlayFXSound(2);

            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "stop", false);

            yield return new WaitForSeconds(1.15f);
            if (m_objGame == null)
                yield break;

            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "idle2", true);
        }

    }

}
