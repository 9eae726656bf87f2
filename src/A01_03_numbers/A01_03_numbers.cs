/*
 * Runs a fishing counting game: each round asks the child to catch a set number of one fish type
 * and then confirm the count with a button. BaseAwake wires the scene and builds the list of
 * counts per round. SetQuiz moves the step to INTRO, whose setup spawns the fish, and the next
 * Update moves it to PLAY. Each frame Update advances the fishing line through its idle, down and
 * up states and turns touch into a catch or a release. Fish of the right type fly to a tray, and
 * the tray button checks the count; a right answer leads to END and to OnCorrected with the new
 * round number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Com.ValvaNex.Kidmath.Activity;

namespace A01_03_numbers
{
    public class A01_03_numbers : ActivityBase
    {
        /// <summary>
        /// Seconds for the line to fall or rise; both progress values grow by deltaTime divided by
        /// this, so 0.5 s at 50 fps takes 25 frames.
        /// </summary>
        public float m_fLineTime = 0.5f;

        private Step m_eStep = Step.NONE;


        /// <summary>
        /// Rounds answered correctly; it picks both the count from m_pQuizList and the fish type
        /// (this value mod 3) for the next round, and only EndAction raises it.
        /// </summary>
        private int m_icorrectNum = 0;
        /// <summary>
        /// Reset by every SetStep; the COMPLETE step reads it.
        /// </summary>
        public float m_fCurEventTime = 0;                       // 이벤트시간

        public GameObject m_objUI;                      // 스파인 UI
        public GameObject m_objActivity;                // 스파인 활동 모습

        public SoundManager m_pSoundManager;            // 사운드
        /// <summary>
        /// Values are cast to int and passed to the SoundManager as effect indexes.
        /// </summary>
        enum SoundFX
        {
            RIGHT = 0,
            WRONG = 1,
            REEL = 2,
            TOUCHFISH = 3,                  // 물고기 잡히는 소리
            QUESTION = 4
        };

        private DrawGizmoPos m_pFishArea;
        private List<GameObject> m_pFishs = new List<GameObject>();     // 생성되어 있는 물고기 리스트

        /// <summary>
        /// Fish templates from FishsLocker; a template's index is the fish type, and spawned fish
        /// copy its name, so types are compared by name.
        /// </summary>
        private GameObject[] m_objFishLoad;                             // 물고기 이미지 가져옴 
        /// <summary>
        /// World positions of the tray slots; the n-th caught fish goes to slot n, so there must be
        /// a slot for every fish that can be caught (catching stops at 10).
        /// </summary>
        private Vector3[] m_pCollectPos;                                // 잡아서 UI로 이동할 포지션
        /// <summary>
        /// Seconds since the last catch started; it starts at 0.5 so the first touch is accepted,
        /// and each new catch needs 0.5 s more.
        /// </summary>
        float m_fWaitTime = 0.5f;

        private int m_iTargetFish;                  // 현재 잡아야하는 물고기 타입
        private int m_iTargetCount;                 // 현재 잡아야하는 물지의 마리수
        private int m_iFishingCount;                // 지금 잡은 물고기 카운트
        private Transform m_pBarRot;                // 낚시대 회전 잡아두는 변수(부모)
        private RectTransform m_pLine;              // 낚시대 회전 잡아두는 변수
        private Transform m_pTarget;                // 물고기 타겟
        /// <summary>
        /// Rotation that points the rod at the hooked fish, set by _CalculationLine.
        /// </summary>
        public Quaternion m_pTargetRot;
        /// <summary>
        /// Rest rotation of the rod; the rod swings from this to m_pTargetRot and back.
        /// </summary>
        public Quaternion m_pTargetBeforeRot;
        private float m_fFishingDownTime = 0;       // 낚시대 내려가는 시간 체크
        private float m_fFishingUpTime = 0;         // 낚시대 올라가는 시간 체크
        /// <summary>
        /// World distance from the rod root to the fish's hook point, used as the full line length.
        /// </summary>
        public float m_fTargetScale;                // 외부에서 값 참조할 수 있도록 만듦
        /// <summary>
        /// Line length at rest in world units; the line is lerped between this and m_fTargetScale.
        /// </summary>
        public float m_fLineBase = 1.5f;
        private int m_iLineState = 0;               // 0:기본, 1:Down, 2:UP
        /// <summary>
        /// Set once the falling line reaches the fish, so MoveObject.Action fires only once per
        /// catch and the up phase may begin.
        /// </summary>
        private bool m_bFishingEvent = false;

        private Transform m_pLineEnd;

        List<int> m_pQuizList = new List<int>();                    // 각 스텝별 퀴즈
        public Camera m_pCamera;
        private SkeletonGraphic m_pCharSkeletonGraphic;             // 캐릭터 스파인

        /// <summary>
        /// Parent that the hooked fish is moved under while it is being fished.
        /// </summary>
        private Transform m_trTargetFish;                           // 물고기 왼쪽 잡을 타켓

        /// <summary>
        /// Reciprocal of the line's world x scale, used to turn world lengths into the line's
        /// sizeDelta height.
        /// </summary>
        private float m_fResolution;

        public bool m_bFree;

        private SkeletonGraphic m_pCheckBtn;
        /// <summary>
        /// Fish count shown in the tray; the check button sends it, and SubtractFish lowers it.
        /// </summary>
        private int m_iUICount = 0;
        /// <summary>
        /// True while a fish tweens into or out of the tray; touch, remove and check all wait for
        /// it.
        /// </summary>
        private bool m_bMoveFish = false;

        /// <summary>
        /// Line height of the previous up frame, kept to detect the drop below 200.
        /// </summary>
        private float m_fBeforeSize;

        /// <summary>
        /// Looks up scene parts by fixed child paths, hooks the check button and the tray image to
        /// CheckTargetCount and SubtractFish, reads the fish templates and tray slot positions, and
        /// fills m_pQuizList. Start calls it before reading the line scale.
        /// </summary>
        public void BaseAwake()
        {
            m_pCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
            m_pBarRot = m_objActivity.transform.Find("Char/BarRoot");
            m_pLine = m_pBarRot.transform.Find("RotCorrection/Image").GetComponent<RectTransform>();
            m_pFishArea = m_objActivity.transform.Find("FishsArea").GetComponent<DrawGizmoPos>();
            m_pLineEnd = m_pLine.transform.GetChild(0);
            m_pCharSkeletonGraphic = m_objActivity.transform.Find("Char").GetComponent<SkeletonGraphic>();
            m_pCharSkeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
            m_trTargetFish = m_objActivity.transform.Find("TargetFish");
            m_pCheckBtn = m_objUI.transform.Find("CollectUI/CheckBtn").GetComponent<SkeletonGraphic>();
            // The lambda reads m_iUICount when the button is clicked, so the check uses the count
            // shown at that moment.
            m_pCheckBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                CheckTargetCount(m_iUICount);
            });
            Button button = m_objUI.transform.Find("CollectUI/Image").GetComponent<Button>();
            button.onClick.AddListener(SubtractFish);
            

            Transform tObjLoad = m_objActivity.transform.Find("FishsLocker");       // 물고기 종류 찾음
            m_objFishLoad = new GameObject[tObjLoad.childCount];        
            for (int i = 0; i < tObjLoad.childCount; i++)
            {
                 m_objFishLoad[i] = tObjLoad.GetChild(i).gameObject;
            }
            Transform tPos = m_objUI.transform.Find("CollectUI/Pos");       // 이동할 위치
            m_pCollectPos = new Vector3[tPos.childCount];
            for (int i = 0; i < tPos.childCount; i++)
            {
                m_pCollectPos[i] = tPos.GetChild(i).position;
            }
            m_pTargetBeforeRot = Quaternion.Euler(-90, 90, 90);     // 처음 회전 상태

            // Random.Range with ints excludes the upper bound, so this is 3 or 4, and the next
            // entry is the other one.
            int n3_4 = UnityEngine.Random.Range(3, 5);
            m_pQuizList.Add(n3_4);                                  // 3과 4는 랜덤으로 나옴
            if (n3_4 == 3)
            {
                m_pQuizList.Add(4);
            }
            else
            {
                m_pQuizList.Add(3);
            }                                                 // 5, 6번은 두게는 확정으로 나온다

            m_pQuizList.Add(5);
            m_pQuizList.Add(6);
            // 셔플
            int[] iShuffleList = { 3, 4, 5, 6, 7, 8, 9 };
            for (int i = 0; i < iShuffleList.Length; i++)
            {
                int iSwapIndex = UnityEngine.Random.Range(0, iShuffleList.Length);

                int n = iShuffleList[i];
                iShuffleList[i] = iShuffleList[iSwapIndex];
                iShuffleList[iSwapIndex] = n;
            }
            // The list ends with ten counts; e.g. a first draw of 4 and a shuffle starting 8, 3
            // gives 4, 3, 5, 6, 8, 7, 8, 9, 3, 10.
            m_pQuizList.Add(iShuffleList[0]);

            m_pQuizList.Add(7);
            m_pQuizList.Add(8);
            m_pQuizList.Add(9);
            m_pQuizList.Add(iShuffleList[1]);
            m_pQuizList.Add(10);
        }
        /// <summary>
        /// Hides the request bubble and, while fewer than quizCount rounds are done, starts round
        /// setup through INTRO; otherwise it marks COMPLETE.
        /// </summary>
        public override void SetQuiz()
        {
            m_objUI.transform.Find("Talkbubble").localScale = Vector3.zero;                 // 퀴즈 시작 UI 없애기
            if(m_icorrectNum >= quizCount)
            {
                SetStep(Step.COMPLETE);
            }
            else
            {
                SetStep(Step.INTRO);        // 정답맞춘 숫자로 밖에서 계산 맞아야 진행함
            }
            
            Debug.Log("SetQuiz");
        }
        /// <summary>
        /// Shows the request bubble with a 0.7 s scale tween and plays the question sound; it
        /// changes no round state.
        /// </summary>
        public override void StartQuiz()
        {
            // 물고기 잡는 모양 나오게 처리
            m_objUI.transform.Find("Talkbubble").DOScale(Vector3.one, 0.7f);

            m_pSoundManager.PlayFXSound((int)SoundFX.QUESTION);
            Debug.Log("StartQuiz");
        }
        /// <summary>
        /// Removes the newest fish from the tray when the tray image is clicked. It is refused
        /// while the tray is empty, a fish is moving, the line is busy or the round is not in PLAY.
        /// </summary>
        public void SubtractFish()
        {
            if (m_iUICount <= 0 || m_bMoveFish || m_iLineState != 0 || m_eStep != Step.PLAY)
                return;

            m_iUICount--;
            // Lowering m_iFishingCount as well frees the slot, so the next catch lands in the same
            // tray position.
            m_iFishingCount--;

            Transform tParent = m_objUI.transform.Find("CollectUI/Locker");
            // The newest catch is the last child because each caught fish is parented here in
            // turn.
            int iLastNum = tParent.childCount - 1;

            Transform SubTarget = tParent.GetChild(iLastNum);

            SubTarget.transform.Find("Spine2").gameObject.SetActive(false);
            SubTarget.transform.Find("Spine").gameObject.SetActive(true);

            // Slides out to world x 12 and is destroyed only when the tween ends; m_bMoveFish
            // blocks another remove until then.
            SubTarget.DOMoveX(12, 1f).OnComplete(() =>
            {
                Destroy(SubTarget.gameObject);
                m_bMoveFish = false;
            });

            // Finds the template with the same name so that a fish of this type comes back into
            // the water from the side.
            for (int i = 0; i < m_objFishLoad.Length; i++)
            {
                if(m_objFishLoad[i].name == SubTarget.name)
                {
                    _SpawnFIsh(i, false);
                    break;
                }
            }
            // This call clears m_bMoveFish, so the flag is set true again after it, keeping input
            // blocked until the slide ends.
            _UIFishingCountUP(null, m_iUICount);
            m_bMoveFish = true;
        }

        public void Start()
        {
            BaseAwake();
          // Must follow BaseAwake, since m_pLine is found there.
          m_fResolution = 1f / m_pLine.transform.lossyScale.x;
        }
        /// <summary>
        /// Resets the character, destroys the fish left from the last round and sets this round's
        /// target count and type. It then refreshes both UI counts and asks for five more target
        /// fish than needed; _SpawnFIsh stops adding at 10 of a type, so a count of 7 asks for 12
        /// but gets at most 10.
        /// </summary>
        public void _FishingSetting()                                       // 퀴즈 시작시 호출
        {
            m_pCharSkeletonGraphic.AnimationState.ClearTrack(0);
            m_pCharSkeletonGraphic.AnimationState.SetAnimation(0, "idle", true);

            for (int i = 0; i < m_pFishs.Count; i++)            // 기존 리스트 삭제
            {
                Destroy(m_pFishs[i]);
            }
            m_pFishs.Clear();

            m_iTargetCount = m_pQuizList[m_icorrectNum];
            // The fish type cycles with the round: rounds 0, 3, 6 and 9 use type 0, and rounds 1,
            // 4 and 7 use type 1.
            m_iTargetFish = (m_icorrectNum % 3);

            m_iFishingCount = 0;
            _UpdateTargetCountUI();                                         // 잡아야하는 물고기 정보 
            _UIFishingCountUP(null, 0);                                     // 현제 잡은 물고기 수 카운팅

            for (int i = 0; i < m_iTargetCount + 5; i++)                      // 잡아야할 물고기 수 + 넉넉하게 뿌려줌
            {
                _SpawnFIsh(m_iTargetFish, true);
            }
        }
        /// <summary>
        /// Adds one fish of template iObject to the water unless ten children with that name are
        /// already there. With bShow it is placed at a random spot inside the area; otherwise it
        /// enters at local x -850 with a random y. It gets MoveObject settings for sideways
        /// swimming at speed 150 with a one-second pause between legs.
        /// </summary>
        public void _SpawnFIsh(int iObject, bool bShow)                     // 물고기 위치 잡아줌
        {
            int iCount = 0;
            for (int i = 0; i < m_pFishArea.transform.childCount; i++)
            {
                if(m_objFishLoad[iObject].name == m_pFishArea.transform.GetChild(i).name)
                {
                    iCount++;
                    if (iCount >= 10)
                        return;
                }
            }
            GameObject obj = Instantiate(m_objFishLoad[iObject]);
            obj.transform.Find("Spine2").gameObject.SetActive(false);
            obj.transform.Find("Spine").gameObject.SetActive(true);
            // Naming the clone like its template drops the "(Clone)" suffix Unity adds, which the
            // name checks here and in _CheckFishingFish rely on.
            obj.name = m_objFishLoad[iObject].name;
            obj.transform.SetParent(m_pFishArea.transform);
            obj.transform.localScale = Vector3.one;
            if (bShow)
            {
                obj.transform.localPosition = _RandomVector3(m_pFishArea.m_pLeftBottom, m_pFishArea.m_pRightTop);
            }            
            else
            {
                Vector3 pPos = _RandomVector3(m_pFishArea.m_pLeftBottom, m_pFishArea.m_pRightTop);
                pPos.x = -850;
                obj.transform.localPosition = pPos;
            }
            MoveObject pMove = obj.GetComponent<MoveObject>();
            pMove.m_bFixingY = true;
            // Only type 2 has m_bReverse off; MoveObject uses this flag to choose which way the
            // fish faces.
            if ( iObject == 2)
            {
                pMove.m_bReverse = false;
            }
            else
            {
                pMove.m_bReverse = true;
            }
            pMove.m_sIdle = "idle";
            pMove.m_sAction = "fishing";

            pMove.SetObject(m_pFishArea.m_pLeftBottom, m_pFishArea.m_pRightTop, 150f, 1f);
          
            obj.SetActive(true);

            m_pFishs.Add(obj);
        }
        /// <summary>
        /// z stays 0, so fish sit on the area's local plane.
        /// </summary>
        public Vector3 _RandomVector3(Vector3 LeftBottom, Vector3 RightTop)                 // 왼쪽 오른쪽 사이에 랜덤 벡터값 찾음
        {
            Vector3 pRandPos = Vector3.zero;

            pRandPos.x = UnityEngine.Random.Range(LeftBottom.x, RightTop.x);
            pRandPos.y = UnityEngine.Random.Range(LeftBottom.y, RightTop.y);

            return pRandPos;
        }
        /// <summary>
        /// Writes the target count and shows only the bubble icon whose child index equals the fish
        /// type, so the icon order must match FishsLocker.
        /// </summary>
        private void _UpdateTargetCountUI()                                                 // 전체적인 UI 수정
        {
            Text tText = m_objUI.transform.Find("Talkbubble/Number").GetComponent<Text>();

            tText.text = m_iTargetCount.ToString();


            Transform tObjs = m_objUI.transform.Find("Talkbubble/Fishs");
            for (int i = 0; i < tObjs.childCount; i++)
            {
                if (m_iTargetFish == i)
                {
                    tObjs.GetChild(i).gameObject.SetActive(true);
                }              
                else
                {
                    tObjs.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Starts a catch on the touched object. It is ignored unless the line is idle, the round
        /// is in PLAY, fewer than ten fish are caught, no fish is moving, no fish is hooked and 0.5
        /// s have passed since the last catch.
        /// </summary>
        public void _ClickDownEvent(GameObject obj)
        {
            if (m_iLineState != 0 || m_eStep != Step.PLAY || m_iFishingCount >= 10 || m_bMoveFish || m_pTarget != null || m_fWaitTime < 0.5f)
                return;
            m_fWaitTime = 0;
            m_pTarget = obj.transform;
            
            // The collider stays off for a fish that goes to the tray, so it can't be touched
            // there; a wrong fish gets it back after swimming off.
            obj.GetComponent<BoxCollider>().enabled = false;
            MoveObject pMove = obj.GetComponent<MoveObject>();
            obj.transform.SetParent(m_trTargetFish);
            if (pMove != null)
            {
                pMove.m_bRotation = false;
                // Freezes the fish for 0.5 s while the line drops.
                pMove.StopObject(0.5f);
            }
            m_bFishingEvent = false;
            m_fFishingDownTime = 0;
            m_fFishingUpTime = 0;
            m_iLineState = 1;
            // As the last sibling it draws in front of the other children of m_trTargetFish.
            obj.transform.SetAsLastSibling();
            // Runs the first down step now so the rod turns in the same frame as the touch.
            _MoveFisingLine();
            m_pCharSkeletonGraphic.AnimationState.SetAnimation(0, "fishing_down", true);
            m_pSoundManager.PlayFXSoundLoop((int)SoundFX.REEL, true);
        }
        /// <summary>
        /// Called each frame without a touch; it only acts in the down phase, switching to reeling
        /// up and letting the fish turn again.
        /// </summary>
        public void _PointUpEvent()
        {
            if (m_pTarget == null || m_iLineState != 1)
                return;

            m_iLineState = 2;
            MoveObject pMove = m_pTarget.GetComponent<MoveObject>();
            if (pMove != null)
            {
                pMove.m_bRotation = true;
            }
        }
        /// <summary>
        /// Aims the rod at the fish's Target child: V1 points from that point to the rod root,
        /// LookRotation with forward as up gives the rod rotation, and the distance between the two
        /// becomes the full line length.
        /// </summary>
        public void _CalculationLine()
        {
            Transform tTargetPos = m_pTarget.transform.Find("Target");      // 타경 포지션 찾음
            Vector3 V1 = m_pBarRot.transform.position - tTargetPos.position;        // 낚시대의 포지션과 물고기 타겟 포지션을 빼줌
            Quaternion pRot = Quaternion.LookRotation(V1, Vector3.forward);
            m_pTargetRot = pRot;                                                    // 회전 값
            m_fTargetScale = Vector3.Distance(m_pBarRot.transform.position, tTargetPos.position);
        }

        /// <summary>
        /// Updates the tray count after a fish arrives or is removed. A given obj stops animating
        /// and switches from its Spine to its Spine2 visual. The check button glows (idle_on) only
        /// when the count equals the target, e.g. at 5 of 5, and shows plain idle at 4 or 6.
        /// </summary>
        public void _UIFishingCountUP(GameObject obj, int iCount)                                              // 물고기 낚시후 UI에 나타날 함수
        {
            if (obj != null)
            {
                obj.GetComponent<MoveObject>().StopAni();
                obj.transform.Find("Spine2").gameObject.SetActive(true);
                obj.transform.Find("Spine").gameObject.SetActive(false);
            }

            // 숫자 업데이트
            m_bMoveFish = false;
            Text tText = m_objUI.transform.Find("CollectUI/NumberText").GetComponent<Text>();           // 나온값 번호 뿌려줌
            tText.text = iCount.ToString();                                                             // 보여지는 텍스트 표시
            if (iCount != m_iTargetCount)
            {
                m_pCheckBtn.AnimationState.SetAnimation(0, "idle", true);
            }
            else
            {
                m_pCheckBtn.AnimationState.SetAnimation(0, "idle_on", true);
            }

            m_iUICount = iCount;
        }

        /// <summary>
        /// Runs when reeling ends. A fish whose name matches the target template goes to the tray:
        /// it is parented under CollectUI/Locker, faced by its m_bReverse flag, tweened to the next
        /// slot and replaced in the water by a spawn from the side. Any other fish tweens back to
        /// world x 12 at its last height and swims again. In both cases the hooked reference is
        /// cleared.
        /// </summary>
        private void _CheckFishingFish()                                                                        // 한마리 잡았을때 맞는 물고기인지 체크
        {
            MoveObject pMoveObject = m_pTarget.GetComponent<MoveObject>();

            if (m_pTarget.name == m_objFishLoad[m_iTargetFish].name)                                            // 타겟하고 타겟 네임으로 접근한 물고기 오브젝트가 같으면 정답
            {
                // Captured before the increment below, so the callback and the voice get the new
                // count, e.g. 2 for the second fish.
                int iCount = m_iFishingCount + 1;

                m_pTarget.SetParent(m_objUI.transform.Find("CollectUI/Locker"));            
                m_pTarget.localScale = Vector3.one;                                                             // 스케일과 회전값 나오는 곳 수정
                if (pMoveObject.m_bReverse)
                {
                    m_pTarget.transform.rotation = Quaternion.Euler(0, 180, 0);                                    
                }
                else
                {
                    m_pTarget.transform.rotation = Quaternion.Euler(0, 0, 0);
                }

                _SpawnFIsh(m_iTargetFish, false);                                                               // 잡힌물고기 게임상에서 지우기

                GameObject objFX = m_pTarget.gameObject;

                m_bMoveFish = true;
                // The slot index is the count before this catch, so the first fish takes slot 0;
                // the end of the tween shows the count and clears m_bMoveFish.
                m_pTarget.DOMove(m_pCollectPos[m_iFishingCount], 1f).OnComplete(() =>                         // 이동할 포지션 대입 정답 처리
                {
                    _UIFishingCountUP(objFX, iCount);
                });
                m_iFishingCount++;
                m_pCharSkeletonGraphic.AnimationState.SetAnimation(0, "correct", false);
                m_pCharSkeletonGraphic.AnimationState.AddAnimation(0, "idle", true, 1.2f);
                m_pSoundManager.PlayFXSound((int)SoundFX.RIGHT);
                // The voice clip is chosen by the new count.
                VoiceSoundManager.instance.PlayFXSound(iCount, 0);
            }
            else
            {
                m_pTarget.SetParent(m_pFishArea.transform);
                // m_pBeforePos is a local position under the fish area, the parent just set, and
                // is turned into world space before its x is replaced.
                Vector3 pSpawnPos = pMoveObject.transform.parent.TransformPoint(pMoveObject.m_pBeforePos);

                pSpawnPos.x = 12;
                m_pTarget.DOMove(pSpawnPos, 1f).OnComplete(() => { // 낚시한 물고기 원위치
                    // Undoes what the catch turned off: movement, the pause flag, the collider and
                    // the idle animation; SetPos then picks a new leg from here.
                    pMoveObject.enabled = true;
                    pMoveObject.m_bStop = false;
                    pMoveObject.GetComponent<BoxCollider>().enabled = true;
                    pMoveObject.Idle();
                    pMoveObject.SetPos();
                });

                m_pCharSkeletonGraphic.AnimationState.SetAnimation(0, "wrong", false);
                m_pCharSkeletonGraphic.AnimationState.AddAnimation(0, "idle", true, 1.2f);
                m_pSoundManager.PlayFXSound((int)SoundFX.WRONG);
            }
            m_pTarget = null;       // 타겟 초기화
        }

        /// <summary>
        /// Drives the line each frame from Update and once from _ClickDownEvent. On the way down,
        /// or after a release before the line reached the fish, it swings the rod toward the fish,
        /// lengthens the line and fires the fish's action on arrival. In the up phase it pulls the
        /// fish along with the line end, swings the rod back and shortens the line, and at the end
        /// returns to idle and judges the catch.
        /// </summary>
        public void _MoveFisingLine()
        {
            if (m_pTarget == null)
                return;
            // A release during the drop keeps the line going down until it reaches the fish, so
            // every catch is fully hooked before reeling.
            if(m_iLineState == 1 || (m_iLineState == 2 && !m_bFishingEvent))
            {
                _CalculationLine();
                m_fFishingDownTime += Time.deltaTime / m_fLineTime;
                if(m_fFishingDownTime > 1)
                {
                    m_fFishingDownTime = 1;

                    if (!m_bFishingEvent)
                    {
                        m_bFishingEvent = true;                                      // 애니메이션 이벤트 막음
                        m_pTarget.GetComponent<MoveObject>().Action();
                    }
                }

                Quaternion pR = Quaternion.Lerp(m_pTargetBeforeRot, m_pTargetRot, m_fFishingDownTime);
                m_pBarRot.transform.rotation = pR;
                // The length lerps from base to full; e.g. base 1.5, full 5.5 and progress 0.5
                // give 3.5 world units, times m_fResolution for the UI height.
                float fM = (m_fTargetScale - m_fLineBase) * m_fFishingDownTime + m_fLineBase;
                m_pLine.sizeDelta = new Vector2(27.2f, fM * m_fResolution);                
            }
            else if(m_iLineState == 2)
            {
                // Only on the first up frame, since the up timer starts at 0 for each catch.
                if (m_fFishingUpTime == 0)
                {
                    m_pCharSkeletonGraphic.AnimationState.SetAnimation(0, "up", true);
                }
                m_fFishingUpTime += Time.deltaTime / m_fLineTime;

                

                MoveObject pMove = m_pTarget.GetComponent<MoveObject>();
                if (pMove != null)
                {
                    // Disabling MoveObject stops its Update, so only this code moves the fish
                    // while reeling.
                    pMove.enabled = false;

                    Vector3 pRot = m_pTarget.transform.rotation.eulerAngles;
                    if (!pMove.m_bReverse)
                    {
                        pRot.z = -30;                                      // 돌아가는 위치를 맞춰줌 
                    }
                    else
                    {
                        pRot.z = 30;                                      // 돌아가는 위치를 맞춰줌 
                    }
                    m_pTarget.transform.rotation = Quaternion.Euler(pRot);                    
                }
                Transform tTargetPos = m_pTarget.transform.Find("Target");      // 이건 역방향 게임오브젝트랑 같이 현제 끝 점과 물고기 입이랑 차이를 계속 찾음
                
                // Shifting by the offset between the fish and its Target child puts that child
                // exactly on the line end.
                m_pTarget.position = m_pLineEnd.position + (m_pTarget.position - tTargetPos.position);

                Quaternion pR = Quaternion.Lerp(m_pTargetRot, m_pTargetBeforeRot, m_fFishingUpTime);
                m_pBarRot.transform.rotation = pR;
                // Mirrors the down formula: full length at progress 0, base length at 1.
                float fM = m_fTargetScale - (m_fTargetScale - m_fLineBase) * m_fFishingUpTime;
                m_pLine.sizeDelta = new Vector2(27.2f, fM * m_fResolution);

                float fS = fM * m_fResolution;
                // Plays the touch sound once, on the frame the line height drops from above 200 to
                // below it.
                if(m_fBeforeSize > 200 && fS < 200)
                {
                    m_pSoundManager.PlayFXSound((int)SoundFX.TOUCHFISH);
                }
                m_fBeforeSize = fS;

                // Ends after one m_fLineTime; the state goes to 0 first, so the judging runs with
                // the line idle.
                if (m_fFishingUpTime > 1)
                {
                    m_fFishingUpTime = 1;
                    m_iLineState = 0;
                    m_pSoundManager.PlayFXSoundLoop((int)SoundFX.REEL, false);
                    _CheckFishingFish();
                }
            }
        }


        /// <summary>
        /// Advances the timers, the line and the step, then handles touch. While a fish is hooked,
        /// a held touch reuses it, and _ClickDownEvent ignores that; otherwise the frontmost hit
        /// under the first touch is tried as a new catch. No touch counts as a release.
        /// </summary>
        public void Update()
        {
            m_fCurEventTime += Time.deltaTime;
            m_fWaitTime += Time.deltaTime;
            _MoveFisingLine();
            _CheckEventTime();

            bool pTouch = false;

            pTouch = Input.touchCount > 0;

            if (pTouch)
            {
                GameObject pObj = null;
                if(m_pTarget != null)
                {
                    pObj = m_pTarget.gameObject;
                }
                if (pObj == null)
                {
                Ray pRay = m_pCamera.ScreenPointToRay(Input.GetTouch(0).position);
                // Collects hits up to 200 units along the ray; an empty hit list ends this frame's
                // input.
                RaycastHit[] hits = Physics.RaycastAll(pRay, 200);          // 빛 쏨
                if (hits.Length == 0)                                       // 만약 쏜 빛에 맞은 물체의 수가 0이면 의미x 리턴
                {
                    return;
                }
                int nZOrder = 0;
                int iIndex = 0;
                for (int i = 0; i < hits.Length; i++)                       // 그렇지 않은 경우 쏜 광선중에 가장 포지션이 앞에 있는 물체 찾음.
                {
                    // The front hit is chosen by hierarchy order; ties keep the earlier hit, and
                    // index 0 is used when every sibling index is 0.
                    int iSiblingIndex = hits[i].transform.GetSiblingIndex();        // 쏜 광선의 가장 위 인덱스 가져옴 / 이건 sortorder 말고 계층에서의 순서다 최근에 터치한 것이 젤 위로
                    if(iSiblingIndex > nZOrder)                                     // 원처 스프라이트 그룹에서 sortorder로 순서 결정해도되고 / 이번의 경우는 계층에서의 순서 결정으로 앞뒤 계산함
                    {
                        iIndex = i;
                        nZOrder = iSiblingIndex;
                    }
                }
                    pObj = hits[iIndex].collider.gameObject;                    // 정확한 범위를 터치했다면 그곳에서 가장 앞에 있는 가 터치 오브젝트로 사용
                }
                _ClickDownEvent(pObj);
            }
            else
            {
                _PointUpEvent();                                            // 터치 끝
            }
        }
        

        /// <summary>
        /// Moves INTRO straight to PLAY on the next frame; END and COMPLETE do nothing here except
        /// a log once COMPLETE has lasted over a second.
        /// </summary>
        private void _CheckEventTime()      // 이벤트시간 체크함
        {
            if(m_eStep == Step.INTRO)
            {
                SetStep(Step.PLAY);   
            }
            else if(m_eStep == Step.END)
            {
                return;
            }
            else if (m_eStep == Step.COMPLETE && m_fCurEventTime > 1.0f)
            {
                Debug.Log("완료");
                return;
            }
        }


        /// <summary>
        /// Compares the tray count with the target when the check button is pressed. A match
        /// celebrates and moves to END; a miss plays the wrong animations, hides the glow effect
        /// and restores the button once its wrong animation ends.
        /// </summary>
        private void CheckTargetCount(int iCount)
        {
            // The check is ignored with an empty tray, while animations are running or outside play.
            if (m_iUICount == 0 || m_bMoveFish || m_iLineState != 0 || m_eStep != Step.PLAY)
                return;

            // The number stays shown after a match; after a miss CheckNumber hides it again.
            m_objUI.transform.Find("CollectUI/NumberText").gameObject.SetActive(true);
            if (iCount == m_iTargetCount)
            {
                m_pSoundManager.PlayFXSound((int)SoundFX.RIGHT);

                m_pCheckBtn.AnimationState.SetAnimation(0, "correct", true);
                
                // 캐릭터 물고기 세는 동작 추가
                m_pCharSkeletonGraphic.AnimationState.SetAnimation(0, "correct", false);
                m_pCharSkeletonGraphic.AnimationState.AddAnimation(0, "idle", true, 1.2f);
                // 숫자로 빛나는 이펙트 추가
                SkeletonGraphic pEffectSkeletonGraphic = m_objUI.transform.Find("CollectUI/NumberText/Effect").GetComponent<SkeletonGraphic>();
                pEffectSkeletonGraphic.gameObject.SetActive(true);
                pEffectSkeletonGraphic.AnimationState.ClearTrack(0);
                pEffectSkeletonGraphic.AnimationState.SetAnimation(0, "correct", true);

                // Leaving PLAY makes every input guard refuse, and EndAction finishes the round.
                SetStep(Step.END);
            }
            else
            {
                m_pSoundManager.PlayFXSound((int)SoundFX.WRONG);

                m_pCheckBtn.AnimationState.SetAnimation(0, "wrong", false);
                // The AnimationEnd of the entry just set gives CheckNumber its wait in seconds.
                StartCoroutine(CheckNumber(m_pCheckBtn.AnimationState.GetCurrent(0).AnimationEnd));
                // 캐릭터 물고기 세는 동작 추가
                m_pCharSkeletonGraphic.AnimationState.SetAnimation(0, "wrong", false);
                m_pCharSkeletonGraphic.AnimationState.AddAnimation(0, "idle", true, 1.2f);
                //숫자로 빛나는 이펙트 제거
                m_objUI.transform.Find("CollectUI/NumberText/Effect").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Waits fTime seconds, then hides the number and sets the check button to match the
        /// current tray count. It stops if m_objActivity was destroyed meanwhile, since Unity's
        /// null check is true for destroyed objects.
        /// </summary>
        private IEnumerator CheckNumber(float fTime)
        {
            yield return new WaitForSeconds(fTime);
            if (m_objActivity == null)
                yield break;

            m_objUI.transform.Find("CollectUI/NumberText").gameObject.SetActive(false);
            if (m_iUICount != m_iTargetCount)
            {
                m_pCheckBtn.AnimationState.SetAnimation(0, "idle", true);
            }
            else
            {
                m_pCheckBtn.AnimationState.SetAnimation(0, "idle_on", true);

            }
        }

        /// <summary>
        /// Resets the event timer and runs the entry work for INTRO (round setup, plain button,
        /// hidden number) or END (EndAction). The new step is stored after that work.
        /// </summary>
        private void SetStep(Step eStep)
        {
            m_fCurEventTime = 0;

            if (eStep == Step.INTRO)        // 물고기 잡는 모양 나오게 처리
            {
                _FishingSetting();

                m_pCheckBtn.AnimationState.SetAnimation(0, "idle", true);
                m_objUI.transform.Find("CollectUI/NumberText").gameObject.SetActive(false);
            }
            else if (eStep == Step.END)
            {
                StartCoroutine(EndAction());
            }
            
            m_eStep = eStep;
        }
        /// <summary>
        /// Waits one second after a correct check, counts the round and reports the new total
        /// through OnCorrected, if anyone listens.
        /// </summary>
        private IEnumerator EndAction()             // 보상단계
        {
            yield return new WaitForSeconds(1);

            m_icorrectNum++;

            OnCorrected?.Invoke(m_icorrectNum);     // 초기 화면으로 클리어
        }

        private enum Step
        {
            NONE = 0,
            INTRO,
            PLAY,
            END,
            COMPLETE
        }


    }
}
