/*
 * Runs a two-phase shape activity on a Unity canvas. SetQuiz draws seven shapes and splits them
 * into rounds. StartQuiz and SettingQuiz then show each round as three clickable items: real
 * shapes are caught into a box, while "fire" items only shake. When the last round is caught,
 * PhaseChange fades to black and Phase2StartAction respawns the same seven shapes as draggable
 * pieces, which EndDrag sorts into three columns by shape index. Start must cache the scene
 * transforms before SetQuiz runs, and m_P1QuizList carries the drawn shapes from one phase to the
 * next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using Firebase.Database;
using UnityEngine.Playables;
using System;
using Com.ValvaNex.Kidmath.Activity;

namespace A03_02_shape
{
    /// <summary>
    /// Drives both phases as an ActivityBase and reports each finished activity through
    /// OnCorrected.
    /// </summary>
    public class A03_02_shape : ActivityBase
    {
        /// <summary>
        /// Running count of completed activities passed to OnCorrected; SetQuiz does not reset it,
        /// so it keeps growing across replays.
        /// </summary>
        private int m_icorrectNum;

        private SoundManager m_pSoundManager;

        private GameObject m_objGame;

        /// <summary>
        /// Values double as child indexes: the objLoad templates of both phases and the Phase_2
        /// drop columns are looked up by them. Only the first three are drawn as quiz shapes, and
        /// fire is the distractor.
        /// </summary>
        private enum eShapeType
        {
            dount,
            jelly,
            star,
            fire
        }

        // Phase 1
        private Transform m_TrP1Control;
        private Transform m_TrP1objLoad;
        private Transform m_TrSpawnPos;

        private SkeletonGraphic m_pP1MathMon;

        /// <summary>
        /// Seven shapes drawn by SetQuiz, consumed in order across the Phase 1 rounds and respawned
        /// one by one in Phase 2.
        /// </summary>
        private List<eShapeType> m_P1QuizList = new List<eShapeType>();
        private int m_iP1QuizIndex;
        /// <summary>
        /// Number of real shapes per round; both possible lists sum to seven, so the rounds use up
        /// m_P1QuizList exactly.
        /// </summary>
        private List<int> m_P1QuizCountList;
        /// <summary>
        /// Real shapes caught in the current round.
        /// </summary>
        private int m_iP1GetObject;
        /// <summary>
        /// Set while a click animation plays, so further clicks are ignored until it clears.
        /// </summary>
        private bool m_bActionObject;

        // Phase 2
        private Transform m_TrP2Control;
        private Transform m_TrP2objLoad;
        private Transform m_TrP2SpawnPos;

        private SkeletonGraphic m_pP2MathMon;

        private Transform m_TrBoxItem;
        /// <summary>
        /// Drop columns col_0 to col_2, indexed by shape value.
        /// </summary>
        public Transform[] m_TrDrop = new Transform[3];

        /// <summary>
        /// Drag state written by the drag callbacks and read by DragCO on each cycle.
        /// </summary>
        private Coroutine m_pOnDragCo;
        private GameObject m_objDragObject;
        private Vector3 m_pDragPos;

        /// <summary>
        /// Column index of each placed shape; counting one column's entries gives its next free
        /// slot, and the total size tells when all shapes are placed.
        /// </summary>
        private List<int> m_pDropList = new List<int>();

        private void Start()
        {
            BaseAwake();
        }

        /// <summary>
        /// Caches panels, spawn points and characters by hierarchy path, and every later method
        /// relies on these; a path that does not exist in the scene makes Find return null, and the
        /// later call on it fails.
        /// </summary>
        private void BaseAwake()
        {
            m_objGame = GameObject.Find("Activity Canvas").gameObject;
            m_pSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();

            m_TrP1Control = m_objGame.transform.Find("Phase_1/Control");
            m_TrP1objLoad = m_objGame.transform.Find("Phase_1/objLoad");
            m_TrSpawnPos = m_objGame.transform.Find("Phase_1/SpawnPos");

            m_pP1MathMon = m_objGame.transform.Find("Phase_1/MathMon").GetComponent<SkeletonGraphic>();
            // Template containers stay hidden; only instantiated copies are shown.
            m_TrP1objLoad.gameObject.SetActive(false);

            m_TrP2Control = m_objGame.transform.Find("Phase_2/Control");
            m_TrP2objLoad = m_objGame.transform.Find("Phase_2/objLoad");
            m_TrP2SpawnPos = m_objGame.transform.Find("Phase_2/SpawnPos");

            m_pP2MathMon = m_objGame.transform.Find("Phase_2/MathMon").GetComponent<SkeletonGraphic>();
            m_TrP2objLoad.gameObject.SetActive(false);
            // Box that caught Phase 1 shapes are parented into; Phase2StartAction empties it.
            m_TrBoxItem = m_objGame.transform.Find("Phase_1/Box_fBone/Items");

            for (int i = 0; i < 3; i++)
            {
                m_TrDrop[i] = m_objGame.transform.Find("Phase_2/Drop/col_" + i);
            }
        }

        /// <summary>
        /// Resets the activity to a fresh Phase 1 and draws new quiz data; no items are spawned
        /// until StartQuiz.
        /// </summary>
        public override void SetQuiz()
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed while this
            // loop walks the children.
            for (int i = 0; i < m_TrP2Control.childCount; i++)
            {
                Destroy(m_TrP2Control.GetChild(i).gameObject);
            }

            m_objGame.transform.Find("Phase_1").gameObject.SetActive(true);
            m_objGame.transform.Find("Phase_2").gameObject.SetActive(false);

            m_P1QuizList.Clear();
            m_iP1QuizIndex = 0;

            // Guarded because the Spine AnimationState may not exist yet on the first call.
            if (m_pP1MathMon.AnimationState != null)
            {
                m_pP1MathMon.AnimationState.SetAnimation(0, "idle", true);
            }
            m_pP1MathMon.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            // Parks MathMon off-screen to the left; StartQuiz runs it in to x = -400.
            m_pP1MathMon.transform.localPosition = new Vector3(-1200, -295, 0);

            // 퀴즈 리스트
            for (int i = 0; i < 7; i++)
            {
                List<int> pList = new List<int>();
                for (int j = 0; j < 3; j++)
                {
                    // Shapes already drawn three times are left out, so no shape appears more than
                    // three times; seven draws over three shapes with a cap of three can never
                    // leave pList empty. Example: after three dount and three jelly, pList holds
                    // only star.
                    if (m_P1QuizList.FindAll(n => (int)n == j).Count >= 3) continue;
                    pList.Add(j);
                }
                Utillity.ShuffleNumber<int>(pList);
                int iRand = UnityEngine.Random.Range(0, pList.Count);
                m_P1QuizList.Add((eShapeType)pList[iRand]);
            }

            // Picks one of two round layouts: {1,2,2,2} gives four rounds and {1,1,1,2,2} gives
            // five, both shuffled.
            int iR = UnityEngine.Random.Range(0, 2);
            if (iR == 0)
            {
                m_P1QuizCountList = new List<int>() { 1, 2, 2, 2 };
            }
            else
            {
                m_P1QuizCountList = new List<int>() { 1, 1, 1, 2, 2 };
            }

            Utillity.ShuffleNumber<int>(m_P1QuizCountList);

            m_TrP1objLoad.gameObject.SetActive(false);
        }

        /// <summary>
        /// MathMon runs in while SettingQuiz immediately spawns the first round's items.
        /// </summary>
        public override void StartQuiz()
        {
            if (m_pP1MathMon.AnimationState != null)
            {
                m_pP1MathMon.AnimationState.SetAnimation(0, "run", true);            
            }
            m_pP1MathMon.transform.DOLocalMoveX(-400, 1f).OnComplete(() =>
            {
                m_pP1MathMon.AnimationState.SetAnimation(0, "idle", true);
            });

            SettingQuiz();
        }

        /// <summary>
        /// Builds the current round: the first count slots take the next real shapes, and the rest
        /// are filled with fire, so three items always appear.
        /// </summary>
        private void SettingQuiz()
        {
            for (int i = 0; i < m_TrP1Control.childCount; i++)
            {
                Destroy(m_TrP1Control.GetChild(i).gameObject);
            }

            m_iP1GetObject = 0;

            int iiStart = 0;

            // This round's shapes start in m_P1QuizList at the sum of the earlier counts. Example:
            // counts {2,1,2,2} at index 2 give iiStart = 3, so the round shows shapes 3 and 4 plus
            // one fire.
            for (int i = 0; i < m_iP1QuizIndex; i++)
            {
                iiStart += m_P1QuizCountList[i];
            }

            for (int i = 0; i < 3; i++)
            {
                GameObject objL = null;

                if (i < m_P1QuizCountList[m_iP1QuizIndex])
                {
                    objL = m_TrP1objLoad.transform.GetChild((int)m_P1QuizList[iiStart + i]).gameObject;
                }
                else
                {
                    objL = m_TrP1objLoad.transform.GetChild((int)eShapeType.fire).gameObject;
                }

                GameObject obj = Instantiate(objL);
                // The clone keeps the template name so ClickP1Item can tell fire apart by name.
                obj.name = objL.name;
                obj.transform.SetParent(m_TrP1Control);
                obj.transform.localScale = Vector3.zero;
                obj.transform.DOScale(1f, 1f);
                // Slot i holds three candidate points, and one of them is picked at random.
                obj.transform.position = m_TrSpawnPos.GetChild(i).GetChild(UnityEngine.Random.Range(0, 3)).position;
                // The lambda captures this iteration's obj, so each button reports its own clone.
                obj.GetComponent<Button>().onClick.AddListener(() => { ClickP1Item(obj); });

                // Items start as outline only; ShakeObject switches a caught one to its filled
                // Base look.
                obj.transform.Find("Base").gameObject.SetActive(false);
                obj.transform.Find("OutLine").gameObject.SetActive(true);
            }

            m_pSoundManager.PlayFXSound(1);
        }

        /// <summary>
        /// Branches on the clone name: "fire" is wrong, and any other name is a catch. The lock is
        /// set here and cleared at the end of the chosen coroutine.
        /// </summary>
        public void ClickP1Item(GameObject obj)
        {
            if (m_bActionObject)
                return;

            // Drawn above the other items while it animates.
            obj.transform.SetAsLastSibling();

            m_bActionObject = true;
            if (obj.name != "fire")
            {
                StartCoroutine(P1GetItemAction(obj));
            }
            else
            {
                StartCoroutine(P1WrongItemAction(obj));
            }
        }

        /// <summary>
        /// Wrong pick: shakes for 1 s (five 0.2 s cycles of ±0.1 units), plays miss on MathMon and
        /// the wrong animation on the item, then unlocks after 0.8 s; the fire item stays in place
        /// and clickable.
        /// </summary>
        IEnumerator P1WrongItemAction(GameObject obj)
        {
            m_pSoundManager.PlayFXSound(4);
            Vector3 pos = obj.transform.position;
            Vector3 Temp = pos;
            for (int i = 0; i < 5; i++)
            {
                Temp = pos;
                Temp.x += 0.1f;
                obj.transform.position = Temp;
                yield return new WaitForSeconds(0.1f);
                Temp = pos;
                Temp.x -= 0.1f;
                obj.transform.position = Temp;
                yield return new WaitForSeconds(0.1f);
            }

            m_pP1MathMon.AnimationState.SetAnimation(0, "miss", true);
            m_pSoundManager.PlayFXSound(2);
            // Restores the exact starting point, since the loop ends offset by -0.1.
            obj.transform.position = pos;
            obj.GetComponentInChildren<SkeletonGraphic>().AnimationState.SetAnimation(0, "wrong", false);
            obj.GetComponentInChildren<SkeletonGraphic>().AnimationState.AddAnimation(0, "button", true, 0f);

            yield return new WaitForSeconds(0.8f);
            m_bActionObject = false;
        }

        /// <summary>
        /// On a catch, ShakeObject runs alongside, and the 1 s wait matches its shake, so MathMon
        /// starts moving once the item is back at its start.
        /// </summary>
        IEnumerator P1GetItemAction(GameObject obj)
        {
            // A caught shape counts once: its button stops taking clicks.
            obj.GetComponent<Button>().enabled = false;
            Vector3 pos = obj.transform.position;
            StartCoroutine(ShakeObject(obj));

            yield return new WaitForSeconds(1f);

            m_pSoundManager.PlayFXSoundLoop(0, true);
            m_pP1MathMon.AnimationState.SetAnimation(0, "run", true);
            // MathMon turns to face the item (a 180° turn around Y flips it) and stops 1.54 units
            // short on the near side. Example: an item at x = 2 to its right sends MathMon to x =
            // 0.46.
            if (obj.transform.position.x > m_pP1MathMon.transform.position.x)
            {
                m_pP1MathMon.transform.rotation = Quaternion.Euler(0f, 0, 0f);
                m_pP1MathMon.transform.DOMoveX(pos.x - 1.54f, 0.5f);
            }
            else
            {
                m_pP1MathMon.transform.rotation = Quaternion.Euler(0f, 180, 0f);
                m_pP1MathMon.transform.DOMoveX(pos.x + 1.54f, 0.5f);
            }
            yield return new WaitForSeconds(0.5f);
            m_pSoundManager.PlayFXSoundLoop(0, false);
            m_pP1MathMon.AnimationState.SetAnimation(0, "idle", true);

            yield return new WaitForSeconds(0.5f);
            m_pP1MathMon.AnimationState.SetAnimation(0, "get", true);
            m_pSoundManager.PlayFXSound(3);

            m_iP1GetObject++;

            yield return new WaitForSeconds(1f);
            m_pP1MathMon.AnimationState.SetAnimation(0, "idle", true);
            // Unlocked before the round check so the next round's items are clickable at once.
            m_bActionObject = false;

            // A round is done when every real shape in it is caught; the last round hands over to
            // Phase 2, and the others rebuild through SettingQuiz.
            if (m_iP1GetObject >= m_P1QuizCountList[m_iP1QuizIndex])
            {
                m_iP1QuizIndex++;

                if (m_iP1QuizIndex >= m_P1QuizCountList.Count)
                {
                    StartCoroutine(PhaseChange());
                }
                else
                {
                    SettingQuiz();
                }
            }
        }

        /// <summary>
        /// Shakes for 1 s and turns the item filled, then after 0.3 s reparents it into the box,
        /// drops it to the box's height and shrinks it to half size.
        /// </summary>
        IEnumerator ShakeObject(GameObject obj)
        {
            Vector3 pos = obj.transform.position;

            Vector3 Temp = pos;
            m_pSoundManager.PlayFXSound(4);
            for (int i = 0; i < 5; i++)
            {
                Temp = pos;
                Temp.x += 0.1f;
                obj.transform.position = Temp;
                yield return new WaitForSeconds(0.1f);
                Temp = pos;
                Temp.x -= 0.1f;
                obj.transform.position = Temp;
                yield return new WaitForSeconds(0.1f);
            }

            obj.transform.position = pos;
            obj.transform.Find("Base").gameObject.SetActive(true);
            obj.transform.Find("OutLine").gameObject.SetActive(false);
            Temp = pos;

            yield return new WaitForSeconds(0.3f);
           
            // Reparenting pulls it out of m_TrP1Control, so the next SettingQuiz clear does not
            // destroy caught shapes; Phase2StartAction clears the box instead.
            obj.transform.SetParent(m_TrBoxItem);
            obj.transform.SetAsLastSibling();
            obj.transform.DOMoveY(m_TrBoxItem.transform.position.y, 0.7f);
            
            yield return new WaitForSeconds(0.3f);

            obj.transform.DOScale(0.5f, 0.3f);

            yield return new WaitForSeconds(0.4f);
        }

        #region Phase_2 함수
        /// <summary>
        /// Stores the dragged piece and pointer, starts the column highlight and raises the piece
        /// above the others.
        /// </summary>
        public void BeginDrag(GameObject obj, Vector3 pPos)//클릭하는순간
        {
            m_objDragObject = obj;
            m_pDragPos = pPos;

            controlDragCo(true);

            obj.transform.SetAsLastSibling();
            m_pSoundManager.PlayFXSound(6);
        }

        // 3. 드롭,끌기
        public void OnDrag(GameObject obj, Vector3 pPos)//클릭해서 움직이는 동안
        {
            // Keeps the latest pointer position for DragCO.
            m_objDragObject = obj;
            m_pDragPos = pPos;
        }

        // 4. 드롭,끌기 끝
        public void EndDrag(GameObject obj, Vector3 pPos)//클릭 놓은 순간.
        {
            // Clone names are "object_<shape>", so the parsed number is both the shape and its
            // target column. Example: "object_1" (jelly) only fits col_1.
            string name = obj.name;
            string[] strarr = name.Split('_');

            int iindex = int.Parse(strarr[1]);
            // The drop is accepted if either the pointer or the piece's centre is inside the
            // column.
            if (Utillity.CheckImagePos(pPos, (RectTransform)m_TrDrop[iindex]) == true || Utillity.CheckImagePos(obj.transform.position, (RectTransform)m_TrDrop[iindex]) == true)
            {
                // The next free slot is the child at the number of pieces already in this column;
                // a second jelly lands on col_1's child 1.
                Transform Tr = m_TrDrop[iindex].transform.GetChild(m_pDropList.FindAll(n => n == iindex).Count);
                obj.transform.position = Tr.position;

                m_pDropList.Add(iindex);

                obj.transform.Find("OutLine").gameObject.SetActive(false);
                obj.transform.Find("Base").gameObject.SetActive(true);
                // Disabling DragObject locks the placed piece.
                obj.GetComponent<DragObject>().enabled = false;
                m_pSoundManager.PlayFXSound(7);
                m_pSoundManager.PlayFXSound(3);

                // All pieces are placed once the list size reaches the seven drawn shapes.
                if (m_pDropList.Count >= m_P1QuizList.Count)
                {
                    StartCoroutine(Phase2CompleteAction());
                }
                else
                {
                    m_pP2MathMon.AnimationState.SetAnimation(0, "get", true);
                    m_pP2MathMon.AnimationState.AddAnimation(0, "idle2_sphase", true, 1f);
                }
            }
            else
            {
                DragObject pDrag = obj.GetComponent<DragObject>();
                // Returns the piece to the spawn point stored in Phase2StartAction.
                obj.transform.DOMove(pDrag.m_pBeforePos, 0.5f);

                Utillity.BackMovePause(0.5f);

                m_pP2MathMon.AnimationState.SetAnimation(0, "miss", true);
                m_pP2MathMon.AnimationState.AddAnimation(0, "idle2_sphase", true, 1f);
                m_pSoundManager.PlayFXSound(8);
            }

            // Runs on both outcomes so highlights stop and are cleared.
            controlDragCo(false);
        }

        /// <summary>
        /// Resets the fire animator, plays clear, and after 0.5 s reports the new count.
        /// </summary>
        IEnumerator Phase2CompleteAction()
        {
            m_pSoundManager.PlayFXSound(3);

            Transform Tr = m_objGame.transform.Find("Phase_2/Fire");
            Tr.GetComponent<Animator>().SetTrigger("Reset");
            m_pP2MathMon.AnimationState.SetAnimation(0, "clear", true);

            yield return new WaitForSeconds(0.5f);

            m_icorrectNum++;

            OnCorrected.Invoke(m_icorrectNum);
        }
        #endregion Phase_2 함수

        /// <summary>
        /// Fades the overlay in at 0.03 alpha per 0.03 s (about 34 steps, roughly a second), clears
        /// the Phase 1 items, then fades back out the same way.
        /// </summary>
        IEnumerator PhaseChange()
        {
            m_objGame.transform.Find("Fade").gameObject.SetActive(true);
            Image pImage = m_objGame.transform.Find("Fade").GetComponent<Image>();
            pImage.color = new Color(0f, 0f, 0f, 0f);

            while (true)
            {
                Color pColor = pImage.color;
                pColor.a += 0.03f;
                pImage.color = pColor;
                if (pColor.a >= 1f)
                    break;
                yield return new WaitForSeconds(0.03f);
            }
            for (int i = 0; i < m_TrP1Control.childCount; i++)
            {
                Destroy(m_TrP1Control.GetChild(i).gameObject);
            }
            yield return new WaitForSeconds(0.5f);
            // StartCoroutine runs Phase2StartAction up to its first wait at once, so the panel
            // switch happens while the screen is fully black, and the rest of its intro plays
            // during the fade-out.
            StartCoroutine(Phase2StartAction());

            while (true)
            {
                Color pColor = pImage.color;
                pColor.a -= 0.03f;
                pImage.color = pColor;
                if (pColor.a <= 0f)
                    break;
                yield return new WaitForSeconds(0.03f);
            }
            m_objGame.transform.Find("Fade").gameObject.SetActive(false);
        }

        /// <summary>
        /// Empties the box, swaps panels, runs MathMon in while the fire animation plays, kicks,
        /// then spawns the seven shapes as drag pieces.
        /// </summary>
        IEnumerator Phase2StartAction()
        {
            for (int i = 0; i < m_TrBoxItem.childCount; i++)
            {
                Destroy(m_TrBoxItem.GetChild(i).gameObject);
            }

            // Clears the slot counts so EndDrag fills each column from child 0.
            m_pDropList.Clear();

            m_objGame.transform.Find("Phase_1").gameObject.SetActive(false);
            m_objGame.transform.Find("Phase_2").gameObject.SetActive(true);
            m_pP2MathMon.AnimationState.SetAnimation(0, "run", true);
            m_pP2MathMon.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            m_pP2MathMon.transform.localPosition = new Vector3(-1200, -333, 0);
            m_pP2MathMon.transform.DOLocalMoveX(-412, 1.2f);

            Transform Tr = m_objGame.transform.Find("Phase_2/Fire");
            Tr.GetComponent<Animator>().SetTrigger("Action");
            yield return new WaitForSeconds(1.2f);

            m_pSoundManager.PlayFXSound(5);
            m_pP2MathMon.AnimationState.SetAnimation(0, "kick_sphase", false);
            yield return new WaitForSeconds(0.4f);

            // Spawns one piece per drawn shape, so the columns receive the same shapes the player
            // caught; piece i flies from the spawn point to Pos_i.
            for (int i = 0; i < m_P1QuizList.Count; i++)
            {
                GameObject objL = m_TrP2objLoad.GetChild((int)m_P1QuizList[i]).gameObject;
                GameObject pClone = Instantiate(objL);
                pClone.name = "object_" + (int)m_P1QuizList[i];
                pClone.transform.SetParent(m_TrP2Control);
                pClone.transform.localScale = Vector3.zero;
                pClone.transform.position = m_TrP2SpawnPos.position;

                Vector3 pDestPos = m_TrP2SpawnPos.Find("Pos_" + i).position;
                pClone.transform.DOScale(1f, 0.5f);
                pClone.transform.DOMove(pDestPos, 1f);
                pClone.transform.Find("OutLine").gameObject.SetActive(true);
                pClone.transform.Find("Base").gameObject.SetActive(false);

                DragObject pDragObject = pClone.GetComponent<DragObject>();
                // Saved as the return point for a missed drop.
                pDragObject.m_pBeforePos = pDestPos;

                // Connects the piece's drag events to this class's handlers.
                pDragObject.pBeginDragEvent = BeginDrag;
                pDragObject.pDragEvent = OnDrag;
                pDragObject.pEndDragEvent = EndDrag;

                pClone.SetActive(true);
            }

            yield return new WaitForSeconds(0.4f);
            m_pP2MathMon.AnimationState.SetAnimation(0, "idle2_sphase", true);
        }

        #region 그려주는곳 함수
        /// <summary>
        /// true starts the highlight loop; false stops it and zeroes every column's alpha so none
        /// stays lit if the loop stopped mid-cycle.
        /// </summary>
        void controlDragCo(bool bAction)
        {
            if (bAction == true)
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
                for (int i = 0; i < Tr.childCount; i++)
                {
                    Color pColor = Tr.GetChild(i).GetComponent<Image>().color;
                    pColor.a = 0f;
                    Tr.GetChild(i).GetComponent<Image>().color = pColor;
                }
            }
        }

        /// <summary>
        /// Blinks the columns every 0.6 s: for 0.3 s each one shows at 0.5 alpha if the pointer or
        /// the dragged piece is over it, else at 0.1, then all are hidden for 0.3 s. Child i of
        /// Drop is tested against m_TrDrop[i].
        /// </summary>
        IEnumerator DragCO()
        {
            Transform Tr = m_objGame.transform.Find("Phase_2/Drop");
            while (true)
            {
                for (int i = 0; i < Tr.childCount; i++)
                {
                    Color pColor = Tr.GetChild(i).GetComponent<Image>().color;

                    GameObject obj = m_objDragObject;
                    if (Utillity.CheckImagePos(m_pDragPos, (RectTransform)m_TrDrop[i]) == true || Utillity.CheckImagePos(obj.transform.position, (RectTransform)m_TrDrop[i]) == true)
                    {
                        pColor.a = 0.5f;
                    }
                    else
                    {
                        pColor.a = 0.1f;
                    }

                    Tr.GetChild(i).GetComponent<Image>().color = pColor;
                }

                yield return new WaitForSeconds(0.3f);

                for (int i = 0; i < Tr.childCount; i++)
                {
                    Color pColor = Tr.GetChild(i).GetComponent<Image>().color;
                    pColor.a = 0f;
                    Tr.GetChild(i).GetComponent<Image>().color = pColor;
                }

                yield return new WaitForSeconds(0.3f);
            }
        }
        #endregion 그려주는곳 함수
    }
}
