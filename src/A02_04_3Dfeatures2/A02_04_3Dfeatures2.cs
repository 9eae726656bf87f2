/*
 * Runs one round of a shape-kicking game: the player drags or taps shape tiles, and the Mathmon
 * character kicks each one at a tree whose HP bar tracks progress. SetQuiz resets the board and
 * StartQuiz spawns nine shuffled tiles and plays the run-in. EndDrag and CheckClickObject hand a
 * tile to KickAction through the shared m_objDropObject field. A tile named Sphere_1 or
 * CylinderSide_1 lowers m_iWallHP through TreeAction, while Cube_1 and CylinderStand_1 fail. When
 * HP reaches zero, CompleteAction plays the finish, increments m_icorrectNum and raises
 * OnCorrected, which changes the tile mix of the next round.
 */
using DG.Tweening;
using Firebase.Database;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


using Com.ValvaNex.Kidmath.Activity;

namespace A02_04_3Dfeatures2
{
    public class A02_04_3Dfeatures2 : ActivityBase
    {
        /// <summary>
        /// Completed rounds so far, and the selector for SettingObject's tile mix: 0 gives four
        /// Sphere_1, 1 adds one CylinderSide_1, 2 gives three and two, and 3 or more is partly
        /// random.
        /// </summary>
        private int m_icorrectNum = 0;

        private SoundManager m_pSoundManager;

        private GameObject m_objGame = null;

        /// <summary>
        /// SettingObject sets the max to the number of correct tiles in the round, and TreeAction
        /// counts m_iWallHP down by one per correct kick. Their ratio drives the tree sprite and HP
        /// fill.
        /// </summary>
        private int m_iWallMaxHP = 1;
        private int m_iWallHP = 1;

        private SkeletonGraphic m_pMathmon_SkeletonGraphic = null;
        private Animator       m_pMathmon_Animator = null;

        private Transform m_TrObjectPos = null;
        private Transform m_TrDragCol = null;

        private Transform m_TrControl = null;
        private Transform m_TrTree = null;

        /// <summary>
        /// Shown and restarted in StartQuiz, hidden in CompleteAction once the round is won.
        /// </summary>
        private DOTweenPath m_pImage_Beaf = null;

        /// <summary>
        /// Handle kept so FootSoundControal(false) can stop the exact loop that the matching true
        /// call started.
        /// </summary>
        private Coroutine   m_pFootSound;

        /// <summary>
        /// The tile currently being kicked, written by EndDrag or CheckClickObject and read across
        /// KickAction's waits. It is cleared at the end of KickAction, except on the winning kick,
        /// which exits early.
        /// </summary>
        private GameObject m_objDropObject = null;

        private void Awake()
        {
            // Every lookup here goes by object name, so the scene hierarchy under Activity Canvas
            // must keep these names.
            m_objGame = GameObject.Find("Activity Canvas");
            m_pSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();

            m_pMathmon_SkeletonGraphic = m_objGame.transform.Find("Mathmon").GetComponent<SkeletonGraphic>();
            m_pMathmon_Animator = m_objGame.transform.Find("Mathmon").GetComponent<Animator>();
            m_TrObjectPos = m_objGame.transform.Find("ObjectPos");
            m_TrDragCol = m_objGame.transform.Find("DragCol");

            m_TrControl = m_objGame.transform.Find("Control");

            m_pImage_Beaf = m_objGame.transform.Find("Image_Beaf").GetComponent<DOTweenPath>();

            m_TrTree = m_objGame.transform.Find("Tree");

            // ObjectList holds the template tiles that get cloned, and ObjectPos holds the slot
            // markers. Both stay hidden and are only read for prefabs and positions.
            m_objGame.transform.Find("ObjectList").gameObject.SetActive(false);
            m_objGame.transform.Find("ObjectPos").gameObject.SetActive(false);
            m_objGame.transform.Find("DragCol").gameObject.SetActive(false);

            // 클릭 방지
            Transform Trlist = m_objGame.transform.Find("ObjectList");
            // The template tiles themselves are never dragged, so their DragObject is switched
            // off.
            for (int i = 0; i < Trlist.childCount; i++)
            {
                Trlist.GetChild(i).GetComponent<DragObject>().enabled = false;
            }
        }

        private void Start()
        {
            
        }

        // 퀴즈 세팅
        public override void SetQuiz()
        {
            // 남은 거 클리어
            for (int i = 0; i < m_TrControl.childCount; i++)
            {
                // Destroy only takes effect at the end of the frame, so childCount stays fixed
                // during this loop and each index stays valid.
                Destroy(m_TrControl.GetChild(i).gameObject);
            }

            // 달리기
            if (null != m_pMathmon_SkeletonGraphic.AnimationState)
            {
                // AnimationState can be null before the SkeletonGraphic has initialized, hence the
                // guard.
                m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "run", true);
            }
            m_pMathmon_Animator.SetTrigger("Reset");

            m_objDropObject = null;

            // This still uses the previous round's max (1 on the first round), so the tree shows
            // full. SettingObject recomputes both values when StartQuiz runs.
            m_iWallHP = m_iWallMaxHP;
            UpdateTreeImage();

            HPBarShow(true);

            m_TrTree.transform.Find("Image/Image (5)").GetComponent<Image>().color = Color.white;
            m_TrTree.transform.Find("Image/Image (5)").GetComponent<DOTweenAnimation>().DORestart();

            // Re-enables the tile buttons and hides the Black overlay left on by the previous
            // round's winning kick.
            DragObjectControl(true);
        }

        // 출발
        public override void StartQuiz()
        {
            // Tiles are spawned before the run-in starts, so they pop in while Mathmon arrives.
            SettingObject();

            StartCoroutine(StartAction());

            m_pImage_Beaf.gameObject.SetActive(true);
            m_pImage_Beaf.DORestart();
        }

        public void SettingObject()
        {
            List<GameObject> objectList = new List<GameObject>();

            Transform Trlist = m_objGame.transform.Find("ObjectList");
            // Correct tiles are chosen first so their count can become the tree's HP.
            if (m_icorrectNum == 0 || m_icorrectNum == 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    objectList.Add(Trlist.Find("Sphere_1").gameObject);
                }
                if (m_icorrectNum == 1)
                {
                    objectList.Add(Trlist.Find("CylinderSide_1").gameObject);
                }
            }
            else if (m_icorrectNum == 2)
            {
                for (int i = 0; i < 3; i++)
                {
                    objectList.Add(Trlist.Find("Sphere_1").gameObject);
                }
                objectList.Add(Trlist.Find("CylinderSide_1").gameObject);
                objectList.Add(Trlist.Find("CylinderSide_1").gameObject);
            }
            else
            {
                objectList.Add(Trlist.Find("CylinderSide_1").gameObject);
                objectList.Add(Trlist.Find("Sphere_1").gameObject);

                // Later rounds always have at least one of each correct shape, plus three random
                // ones, so five in total.
                for (int i = 0; i < 3; i++)
                {
                    if (Random.Range(0, 2) == 0)
                        objectList.Add(Trlist.Find("Sphere_1").gameObject);
                    else
                        objectList.Add(Trlist.Find("CylinderSide_1").gameObject);
                }
            }

            // Worked values: round 0 gives 4 HP, round 1 gives 5, round 2 gives 5, and later
            // rounds give 5.
            m_iWallMaxHP = objectList.Count;
            m_iWallHP = m_iWallMaxHP;

            // One of each wrong shape is guaranteed, then random wrong shapes fill the board to
            // nine. For example, round 0 has 4 + 2 = 6 tiles, so three random ones are added.
            objectList.Add(Trlist.Find("CylinderStand_1").gameObject);
            objectList.Add(Trlist.Find("Cube_1").gameObject);

            for (int i = objectList.Count; i < 9; i++)
            {
                if (Random.Range(0, 2) == 0)
                { 
                    objectList.Add(Trlist.Find("CylinderStand_1").gameObject);
                }
                else
                {
                    objectList.Add(Trlist.Find("Cube_1").gameObject);
                }
            }

            // The slot indices 0 to 8 are passed to Utillity.ShuffleNumber before being read in
            // order, so each tile lands in a random slot.
            List<int> list = new List<int>();
            for (int i = 0; i < 9; i++)
            {
                list.Add(i);
            }
            Utillity.ShuffleNumber(list);

            bool[] bExist = new bool[9];

            // Each tile takes the first unused index in list order, and bExist marks it used. Nine
            // tiles and nine indices mean every slot is filled exactly once, and ObjectPos needs
            // at least nine children.
            for (int i = 0; i < objectList.Count; i++)
            {
                GameObject Obj = objectList[i];
                int iNum = 0;
                for (int j = 0; j < list.Count; j++)
                {
                    iNum = list[j];
                    if (true == bExist[iNum])
                        continue;

                    bExist[iNum] = true;

                    GameObject newObj = Instantiate(Obj);
                    // The clone's name is reset to the template's, because EndDrag and KickAction
                    // decide right or wrong by comparing names.
                    newObj.name = Obj.name;
                    newObj.transform.SetParent(m_TrControl);

                    Vector3 vPos = m_TrObjectPos.GetChild(iNum).position;
                    newObj.transform.position = vPos;
                    SpawnSetting(newObj);
                    break;
                }
            }
        }

        // 생성 세팅
        private void SpawnSetting(GameObject obj)
        {
            // The tile starts at zero scale before its DOTweenAnimation plays. m_pBeforePos
            // records the slot used to snap it back and to respawn a replacement there.
            obj.transform.localScale = Vector3.zero;
            obj.GetComponent<DOTweenAnimation>().DOPlay();
            DragObject beginObj = obj.GetComponent<DragObject>();
            beginObj.m_pBeforePos = obj.transform.position;
        }

        // 드래그 시작
        public void BeginDrag(GameObject obj, Vector3 pPos)
        {
            // Only a sound is played. The tile's movement is handled by its DragObject.
            m_pSoundManager.PlayFXSound((int)FXSOUND.CARDLEAVE);
        }

        // 드래그
        public void Drag(GameObject obj, Vector3 pPos)
        {

        }

        // 드래그 끝
        public void EndDrag(GameObject obj, Vector3 pPos)
        {
            // A drop counts only when the pointer lies inside the DragCol rect. Any other drop
            // snaps the tile back to its slot.
            if (true == Utillity.CheckImagePos(pPos, (RectTransform)m_TrDragCol))
            {
                // A wrong tile is replaced at its original slot, so that shape stays on the board
                // for later picks.
                if (obj.name == "Cube_1" || obj.name == "CylinderStand_1")
                {
                    GameObject newObj = Instantiate(m_objGame.transform.Find("ObjectList/"+obj.name).gameObject);
                    newObj.name = obj.name;
                    newObj.transform.SetParent(m_TrControl);

                    newObj.transform.position = obj.GetComponent<DragObject>().m_pBeforePos;
                    SpawnSetting(newObj);
                }

                obj.GetComponent<Animator>().SetTrigger("Reset");
                obj.GetComponent<Animator>().enabled = true;

                m_objDropObject = obj;
                StartCoroutine(KickAction());

                // Input is turned off and the Black overlay shown until the kick finishes, so a
                // second shape cannot start another KickAction over m_objDropObject.
                DragObjectControl(false);

                m_pSoundManager.PlayFXSound((int)FXSOUND.BUTTONCLICK1);
            }
            else
            {
                obj.transform.position = obj.GetComponent<DragObject>().m_pBeforePos;
            }
        }

        /// <summary>
        /// Tap path: it skips the drop-zone test and goes straight to KickAction, which disables
        /// input itself.
        /// </summary>
        public void CheckClickObject(GameObject obj)
        {
            m_objDropObject = obj;
            StartCoroutine(KickAction());
        }

        private IEnumerator KickAction()
        {
            // 데려다 놓기 
            m_objDropObject.transform.DOLocalMove(new Vector3(-266.4f, 64.8f, 0f), 0.5f);
            // Moved to last sibling so the tile draws above the other tiles while it travels.
            m_objDropObject.transform.SetAsLastSibling();

            // Same respawn rule as EndDrag, so a tapped wrong tile also leaves a replacement in
            // its slot.
            if (m_objDropObject.name == "Cube_1" || m_objDropObject.name == "CylinderStand_1")
            {
                GameObject newObj = Instantiate(m_objGame.transform.Find("ObjectList/" + m_objDropObject.name).gameObject);
                newObj.name = m_objDropObject.name;
                newObj.transform.SetParent(m_TrControl);

                newObj.transform.position = m_objDropObject.GetComponent<DragObject>().m_pBeforePos;
                SpawnSetting(newObj);
            }

            m_pSoundManager.PlayFXSound((int)FXSOUND.BUTTONCLICK1);

            DragObjectControl(false);

            // Waits for the 0.5 s move to the kick spot to finish before the kick.
            yield return new WaitForSeconds(0.5f);

            m_objDropObject.GetComponent<Animator>().SetTrigger("Reset");
            m_objDropObject.GetComponent<Animator>().enabled = true;

            m_pSoundManager.PlayFXSound((int)FXSOUND.KICK);

            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "kick", false);

            // Gives the kick animation time to connect before the tile's result animation.
            yield return new WaitForSeconds(0.6f);
            
            // The tile's Animator picks the outcome by name: only Sphere_1 and CylinderSide_1 get
            // a success trigger.
            if (m_objDropObject.name == "Sphere_1")
            {
                m_objDropObject.GetComponent<Animator>().SetTrigger("Success_Sphere");
            }
            else if (m_objDropObject.name == "CylinderSide_1")
            {
                m_objDropObject.GetComponent<Animator>().SetTrigger("Success_Cylinder");
            }
            else
            {
                m_objDropObject.GetComponent<Animator>().SetTrigger("Fail");
            }
            
            if (m_objDropObject.name == "Cube_1" || m_objDropObject.name == "CylinderStand_1")
            {
                m_pSoundManager.PlayFXSound((int)FXSOUND.TOUCHWRONG);
            }
            else
            {
                m_pSoundManager.PlayFXSound((int)FXSOUND.TOUCHCORRECT);
            }

            yield return new WaitForSeconds(1.0f);

            float fTime = 0.0f;

            // fTime is the end time of the reaction animation just set. It is later used both as
            // the Destroy delay and as CompleteAction's first wait.
            if (m_objDropObject.name == "Cube_1" || m_objDropObject.name == "CylinderStand_1")
            {
                m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "wrong", false);
                fTime = m_pMathmon_SkeletonGraphic.AnimationState.GetCurrent(0).AnimationEnd;
                m_pSoundManager.PlayFXSound((int)FXSOUND.WRONG);

                yield return new WaitForSeconds(1.3f);
            }
            else
            {
                TreeAction();
                m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "right", false);
                m_pSoundManager.PlayFXSound((int)FXSOUND.RIGHT);
                fTime = m_pMathmon_SkeletonGraphic.AnimationState.GetCurrent(0).AnimationEnd;

                // On the winning kick the coroutine exits here, so input stays off, the Black
                // overlay stays up and the tile is not destroyed. SetQuiz clears Control and
                // re-enables input for the next round.
                if (m_iWallHP <= 0)
                {
                    StartCoroutine(CompleteAction(fTime));
                    yield break;
                }
                yield return new WaitForSeconds(1.7f);
            }

            DragObjectControl(true);

            // Destroy is delayed by fTime, so the tile stays visible while Mathmon's reaction
            // plays out.
            Destroy(m_objDropObject, fTime);
            m_objDropObject = null;
            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
        }

        // 시작 액션
        private IEnumerator StartAction()
        {
            // Timeline: wait 0.5 s, run with footsteps for 1.3 s, play "stop" for 1.0 s, then
            // idle.
            yield return new WaitForSeconds(0.5f);

            m_pMathmon_Animator.SetTrigger("Start");
            if (null != m_pMathmon_SkeletonGraphic.AnimationState)
            {
                m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "run", true);
            }
            FootSoundControal(true);

            yield return new WaitForSeconds(1.3f);

            // Unity's null check is also true once the canvas has been destroyed, so the coroutine
            // ends instead of touching it. The same guard is repeated after each wait below.
            if (null == m_objGame)
                yield break;

            FootSoundControal(false);

            m_pSoundManager.PlayFXSound((int)FXSOUND.STOP);
            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "stop", false);

            yield return new WaitForSeconds(1.0f);

            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
        }

        // 정답 액션
        private IEnumerator CompleteAction(float fTime)
        {
            // Hides the HP bar by restarting each child's tween. HPBarShow(true) in SetQuiz
            // restores their colour.
            HPBarShow(false);

            yield return new WaitForSeconds(fTime);

            if (null == m_objGame)
                yield break;

            m_pMathmon_Animator.SetTrigger("Action");
            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "run", true);
            yield return new WaitForSeconds(0.5f);

            if (null == m_objGame)
                yield break;

            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "slide", true);
            m_pSoundManager.PlayFXSound((int)FXSOUND.SLIDE);
            yield return new WaitForSeconds(0.6f);

            if (null == m_objGame)
                yield break;

            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "get", false);
            yield return new WaitForSeconds(0.8f);

            if (null == m_objGame)
                yield break;

            // Also guards the character, in case it was destroyed during the waits.
            if (null == m_pMathmon_SkeletonGraphic)
                yield break;

            m_pMathmon_SkeletonGraphic.AnimationState.SetAnimation(0, "eat", true);
            m_pSoundManager.PlayFXSound((int)FXSOUND.EAT);

            m_pImage_Beaf.gameObject.SetActive(false);

            // Incremented before Invoke, so listeners receive the new count of completed rounds,
            // which also picks the next round's mix.
            m_icorrectNum++;

            OnCorrected.Invoke(m_icorrectNum);
        }

        // 체력
        private void HPBarShow(bool bShow)
        {
            Transform TrHP = m_TrTree.transform.Find("HP");

            for (int i = 0; i < TrHP.childCount; i++)
            {
                if (false == bShow)
                {
                    TrHP.GetChild(i).GetComponent<DOTweenAnimation>().DORestart();
                }
                else
                    TrHP.GetChild(i).GetComponent<Image>().color = Color.white;
            }
        }

        // 드래그 오브젝트 컨트롤
        private void DragObjectControl(bool bEnable)
        {
            for (int i = 0; i < m_TrControl.childCount; i++)
            {
                // Input is gated per tile through its Button component, together with the
                // full-screen Black object below.
                m_TrControl.GetChild(i).GetComponent<Button>().enabled = bEnable;
            }

            m_objGame.transform.Find("Black").gameObject.SetActive(!bEnable);
        }

        // 나무 동작 행동
        private void TreeAction()
        {
            // One correct kick removes one HP. Because max HP equals the number of correct tiles,
            // the last correct tile brings it to zero.
            m_iWallHP--;

            m_TrTree.Find("Image").GetComponent<DOTweenAnimation>().DORestart();
            UpdateTreeImage();

            m_pSoundManager.PlayFXSound((int)FXSOUND.POP);
        }

        /// <summary>
        /// Shows exactly one tree sprite child, chosen by the HP fraction. For example, with five
        /// children and 3/5 = 0.6: i=1 tests 0.6 &gt;= 0.8 (no), i=2 tests 0.6 &gt;= 0.6 (yes), so
        /// index 1 is shown. Full HP keeps index 0, and zero HP reaches the last child.
        /// </summary>
        private void UpdateTreeImage()
        {
            Transform Image = m_TrTree.Find("Image");

            float fTreeHP = 0.0f;
            if (0 == m_iWallHP)
            {
                fTreeHP = 0f;
            }
            else
            {
                fTreeHP = (float)m_iWallHP / (float)m_iWallMaxHP;
            }

            int iIndex = 0;
            if (fTreeHP < 1f)
            {
                for (int i = 1; i < Image.childCount + 1; i++)
                {                    
                    if (fTreeHP >= (float)(Image.childCount - i) / (float)Image.childCount)
                    {
                        iIndex = i - 1;
                        break;
                    }
                }
            }

            for (int i = 0; i < Image.childCount; i++)
            {
                if (iIndex == i)
                    m_TrTree.Find("Image").GetChild(i).gameObject.SetActive(true);
                else
                    m_TrTree.Find("Image").GetChild(i).gameObject.SetActive(false);
            }

            // The HP bar's fill uses the same 0 to 1 fraction as the sprite choice.
            m_TrTree.Find("HP/Inside").GetComponent<UnityEngine.UI.Image>().fillAmount = fTreeHP;
        }

        // 발자국 소리
        private void FootSoundControal(bool bSound)
        {
            // Each true call should be paired with a false call, because only the latest coroutine
            // handle is kept.
            if (bSound)
            {
                m_pFootSound = StartCoroutine(FootSound());
            }
            else
            {
                StopCoroutine(m_pFootSound);
            }
            
        }

        private IEnumerator FootSound()
        {
            // Alternates two footstep sounds every 0.225 s. The loop ends only through
            // StopCoroutine or once the canvas is gone.
            float fTime = 0.225f;
            while (true)
            {
                m_pSoundManager.PlayFXSound((int)FXSOUND.FOOTSTEP_1);

                yield return new WaitForSeconds(fTime);

                if (null == m_objGame)
                    yield break;

                m_pSoundManager.PlayFXSound((int)FXSOUND.FOOTSTEP_2);

                yield return new WaitForSeconds(fTime);

                if (null == m_objGame)
                    yield break;
            }
        }
    }
}
