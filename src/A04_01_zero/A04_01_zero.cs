/*
 * Runs a counting-and-tracing round: the m_pMathMon skeleton eats a set number of cookies hanging
 * from lines, then the learner traces a numeral. SetQuiz lays out the cookies for the current
 * round, StartQuiz plays the entry animation and unlocks clicks, and each click plays
 * AnswerAction, which counts down until DrawAction plays the numeral. Tracing state is shared
 * through m_pDetailPoint, a dense list of points built by numberSetting, and m_iCurDetailPoint,
 * the character's index in it. While CharObject keeps m_bDrag set, LateUpdate follows the touch
 * along those points. Reaching the end raises OnCorrected and advances m_icorrectNum, which picks
 * the next round's count.
 */
using Com.ValvaNex.Kidmath.Activity;
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A04_01_zero
{
    public class A04_01_zero : ActivityBase
    {
        /// <summary>
        /// Cookie count for each round, indexed by m_icorrectNum: 3 first, then 4 to 7 in shuffled
        /// order, filled in BaseAwake.
        /// </summary>
        List<int> m_pTargetNum = new List<int>();
        /// <summary>
        /// Number of completed traces; it selects the round in SetQuiz and is passed to
        /// OnCorrected.
        /// </summary>
        int m_icorrectNum = 0;

        SoundManager m_pSoundManager;
        GameObject m_objGame;

        /// <summary>
        /// Eating sprites, parallel to m_pBtnCookie: AnswerAction swaps a button sprite for the
        /// entry at the same index, so both lists need the same order.
        /// </summary>
        public List<Sprite> m_pCookie;
        /// <summary>
        /// Button sprites; SettingObject picks from indices 0 to 2, so at least three entries are
        /// needed.
        /// </summary>
        public List<Sprite> m_pBtnCookie;

        SkeletonGraphic m_pMathMon;

        /// <summary>
        /// Cookies still to eat in this round; the number board shows it and AnswerAction counts it
        /// down.
        /// </summary>
        int m_iTargetNum = 0;

        /// <summary>
        /// Set once the entry animation ends; clicks are ignored until then.
        /// </summary>
        bool m_bIntro = false;
        /// <summary>
        /// Set while a cookie animation plays so clicks are blocked; it stays set after the last
        /// cookie, so no clicks are taken until SetQuiz clears it.
        /// </summary>
        bool m_bAction = false;
        Transform m_TrNumberBoard;

        GameObject m_objDrawNumber;
        /// <summary>
        /// Picks which Number_&lt;n&gt; child under DrawNumber is traced; only numberSetting reads
        /// it, so it must hold its value by Start.
        /// </summary>
        public int m_iCurrentNum = 1;

        Transform m_objActionObejct;

        NumberOption m_pNumberOption;
        public bool bTest = false;

        /// <summary>
        /// Set by CharObject when a drag begins; LateUpdate follows the touch only while it is set.
        /// </summary>
        public bool m_bDrag;
        /// <summary>
        /// The character's index in m_pDetailPoint.
        /// </summary>
        int m_iCurDetailPoint;
        public GameObject m_objChar;
        /// <summary>
        /// Set when the trace reaches its end; it stops tracking and resets until SetQuiz clears
        /// it.
        /// </summary>
        public bool m_bComplete;

        int m_iCurList = 0;
        /// <summary>
        /// One list per child of LineObject, each holding that child's waypoint objects in order.
        /// </summary>
        List<List<GameObject>> m_objList = new List<List<GameObject>>();
        /// <summary>
        /// Waypoints of stroke m_iCurList; only this stroke is turned into a path.
        /// </summary>
        List<GameObject> m_objCurList
        {
            get
            {
                return m_objList[m_iCurList];
            }
        }

        /// <summary>
        /// Index in m_pDetailPoint of the last point before each straight segment after the first,
        /// which is the corner; the Draw trail pins a marker on each passed corner.
        /// </summary>
        List<int> m_pCurveIndex = new List<int>();
        /// <summary>
        /// The path as world points about m_fDetailGap apart, ending on the last waypoint.
        /// </summary>
        List<Vector3> m_pDetailPoint = new List<Vector3>();
        /// <summary>
        /// Spacing of path points in world units; it also converts NumberOption gaps into point
        /// counts.
        /// </summary>
        float m_fDetailGap = 0.05f;

        /// <summary>
        /// Selects the entry in NumberOption's parallel lists that sets the marker mode, prefab and
        /// spacing.
        /// </summary>
        int m_iClearCount = 0;


        void OnDrawGizmos()
        {
        }

        /// <summary>
        /// For modes other than Draw, the m_pDetailPoint index of each marker, parallel to
        /// m_pActionObject; it stays empty for Draw.
        /// </summary>
        List<int> m_pActionIndex = new List<int>();
        List<GameObject> m_pActionObject = new List<GameObject>();

        /// <summary>
        /// Turns on the chosen Number_&lt;n&gt; among Number_1 to Number_10, skipping missing ones,
        /// though the chosen one must exist. It then rebuilds the waypoint lists from that child's
        /// LineObject and derives the path, the markers and the start pose. The order matters:
        /// CalculationDetailPoint needs m_objList and m_pNumberOption, and ResetDrag needs the
        /// points and markers.
        /// </summary>
        public void numberSetting()
        {
            for (int i = 1; i < 11; i++)
            {
                if (m_iCurrentNum == i)
                {
                    m_objDrawNumber.transform.Find("Number_" + i).gameObject.SetActive(true);
                }
                else
                {
                    if (m_objDrawNumber.transform.Find("Number_" + i) != null)
                        m_objDrawNumber.transform.Find("Number_" + i).gameObject.SetActive(false);
                }
            }

            ClearObjList();

            m_pNumberOption = m_objDrawNumber.transform.Find("Number_" + m_iCurrentNum).GetComponent<NumberOption>();

            Transform ImageList = m_objDrawNumber.transform.Find("Number_" + m_iCurrentNum + "/LineObject");

            for (int i = 0; i < ImageList.transform.childCount; i++)
            {
                Transform Tr = ImageList.transform.GetChild(i);
                m_objList.Add(new List<GameObject>());
                for (int j = 0; j < Tr.childCount; j++)
                {
                    m_objList[i].Add(Tr.GetChild(j).gameObject);

                }
            }

            CalculationDetailPoint();
            ResetDrag();

        }

        /// <summary>
        /// With bSlow the character glides back; otherwise it and the Draw markers snap to the start
        /// point, other markers to their own points. A completed trace is left untouched.
        /// </summary>
        public void ResetDrag(bool bSlow = false)
        {
            // Cleared before the completion check so that a finished trace also stops tracking.
            m_bDrag = false;

            if (m_bComplete)
                return;


            if (bSlow)
            {
                StartCoroutine(SlowResetDrag());
            }
            else
            {
                m_iCurDetailPoint = 0;
                for (int i = 0; i < m_pActionObject.Count; i++)
                {
                    MoveActionIndex(i, m_pNumberOption.m_pNum[m_iClearCount] == eNumberType.Draw ? 0 : m_pActionIndex[i]);
                }
                MoveChar();
            }
        }

        /// <summary>
        /// Walks the character back from the release point at a rate of the whole path per second,
        /// updating the markers each frame; a new drag stops it. With 200 points and a start at
        /// 100, after 0.25 s the index is 100 - 50 = 50, and it reaches 0 after 0.5 s.
        /// </summary>
        IEnumerator SlowResetDrag()
        {
            float fTime = 0;
            float fBeforeTime = Time.time;

            int iBeforeIndex = 0;
            int iCurIndex = 0;

            int iDetailIndex = m_iCurDetailPoint;

            while (true)
            {
                if (m_bDrag)
                    yield break;

                fTime += Time.time - fBeforeTime;
                iCurIndex = (int)((float)m_pDetailPoint.Count * fTime / 1f);

                // Subtracting from the starting index, rather than stepping from the last frame,
                // keeps rounding from adding up.
                m_iCurDetailPoint = iDetailIndex -  iCurIndex;

                if (m_iCurDetailPoint < 0)
                    m_iCurDetailPoint = 0;

                fBeforeTime = Time.time;
                iBeforeIndex = iCurIndex;
                MoveChar();
                CheckActionObject();

                if (m_iCurDetailPoint <= 0)
                    break;


                yield return null;
            }
        }

        /// <summary>
        /// Returns how many points a 2-second pass over the path covers in fFrameTime: with 200
        /// points, 0.1 s gives 0.1 / 0.01 = 10.
        /// </summary>
        private float GetiSetIndex(float fFrameTime)
        {
            float fTime = 2f / (float)m_pDetailPoint.Count;
            float iSetIndex = (fFrameTime / (fTime));

            return iSetIndex;
        }

        /// <summary>
        /// Turns the current stroke's waypoints into evenly spaced points. A waypoint with no child
        /// starts a straight segment to the next one, and one with a child starts an arc around
        /// that child. The markers are then rebuilt and laid out for the current index.
        /// </summary>
        void CalculationDetailPoint()
        {

            m_pDetailPoint.Clear();

            for (int i = 0; i < m_objCurList.Count - 1; i++)
            {
                Vector2 curPos = m_objCurList[i].transform.position;
                Vector2 nextPos = m_objCurList[i + 1].transform.position;

                if (m_objCurList[i].transform.childCount == 0)
                {
                    float fDis = Vector2.Distance(curPos, nextPos);
                    float fGap = m_fDetailGap;
                    // Straight case: ceil(distance / gap) points from curPos, each one gap
                    // further. Waypoints 0.23 apart give 5 points at 0, 0.05, 0.10, 0.15 and 0.20,
                    // and the next segment supplies the end point.
                    int iCount = (int)Math.Ceiling(fDis / fGap);
                    float fCRGap = fGap / fDis;

                    for (int j = 0; j < iCount; j++)
                    {
                        // Records the corner before each later straight segment for the Draw
                        // trail.
                        if (i > 0 && j == 0)
                            m_pCurveIndex.Add(m_pDetailPoint.Count - 1);

                        Vector2 newPos = curPos + ((nextPos - curPos) * (fCRGap * j));
                        m_pDetailPoint.Add(newPos);
                    }
                }
                else
                {
                    Vector2 StartPos = curPos;
                    Vector2 EndPos = nextPos;

                    Vector2 centerPos = m_objCurList[i].transform.GetChild(0).transform.position;
                    // The child is the circle centre; a child named R sweeps clockwise, otherwise
                    // the sweep is counter-clockwise. The radius is measured from the start
                    // waypoint, so the end waypoint should lie on the same circle.
                    bool bReverse = m_objCurList[i].transform.GetChild(0).name == "R";

                    float r = Vector2.Distance(centerPos, curPos);

                    //중심원의 각 계산
                    float ax = StartPos.x - centerPos.x;
                    float ay = StartPos.y - centerPos.y;
                    float fStart = (float)(Math.Atan2(ay, ax) * 180 / Math.PI);
                    float bx = EndPos.x - centerPos.x;
                    float by = EndPos.y - centerPos.y;
                    float fEnd = (float)(Math.Atan2(by, bx) * 180 / Math.PI);
                    // Counter-clockwise sweep from the start angle to the end angle, folded into 0
                    // to 360; clockwise uses the complement. A start at 0° and an end at 90° give
                    // 90, or 270 with R.
                    float fDis = fEnd - fStart;
                    if (fDis < 0)
                        fDis = 360 + fDis;

                    if (bReverse)
                        fDis = 360 - fDis;

                    //둘레의 길이 계산
                    float fcircum = (float)(r * 2 * Math.PI);   //원의 둘레 = r*2*pi
                    // Arc length divided by the gap sets the point count: radius 1 and 90° give
                    // 1.571 / 0.05, rounded up to 32 points, 2.8125° apart.
                    float f360M = fcircum * fDis / 360.0f;    //현재각도/360 * 둘레의 길이
                                                              //잘개분해할 자잘한 점의 갯수를 계산
                    int iCount = (int)Math.Ceiling(f360M / m_fDetailGap);
                    //몇개로 분해했을때 현재 각도에서 몇도 커지는지 계산.
                    float f360c = fDis / iCount;
                    // A negative step makes the arc run clockwise.
                    if (bReverse)
                        f360c *= -1;
                    //각도를 기준으로 점 찍어서 선 그리기
                    for (int j = 0; j < iCount; j++)
                    {
                        float fCradius = fStart + (f360c * j);
                        float x = r * (float)Math.Cos(fCradius * (Math.PI / 180.0f));
                        float y = r * (float)Math.Sin(fCradius * (Math.PI / 180.0f));
                        Vector2 npos;
                        npos.x = centerPos.x + x;
                        npos.y = centerPos.y + y;

                        m_pDetailPoint.Add(npos);

                    }


                }
            }

            // Segments leave out their own end point, so the final waypoint is appended here;
            // MoveChar and MoveActionIndex need at least two points.
            Vector2 finalPoint = m_objCurList[m_objCurList.Count - 1].transform.position;
            m_pDetailPoint.Add(finalPoint);

            CreateLineActionobject();

            CheckActionObject();
        }

        /// <summary>
        /// Lays out the markers for the current index according to the entry's mode.
        /// </summary>
        void CheckActionObject()
        {
            //그리기가 true이면
            if (m_pNumberOption.m_pNum[m_iClearCount] == eNumberType.Draw)
            {
                // Draw: the markers trail behind the character, iGap points apart. Each corner
                // already passed takes one marker pinned on it, and the rest step back from the
                // current index, clamped at 0. With iGap 4, current index 20 and corners [9],
                // marker 0 pins at 9, the next ones go to 20, 16, 12, 8, 4 and 0, and every later
                // one stays at 0.
                int iGap = (int)(m_pNumberOption.m_fGap[m_iClearCount] / m_fDetailGap);

                int iClearCount = 0;
                int iCurveIndex = 0;
                for (int i = 0; i < m_pActionObject.Count; i++)
                {
                    int iIndex = (m_iCurDetailPoint - (iGap * iClearCount));

                    if (iIndex < 0)
                        iIndex = 0;

                    if (iCurveIndex < m_pCurveIndex.Count && iIndex > m_pCurveIndex[iCurveIndex])
                    {
                        iIndex = m_pCurveIndex[iCurveIndex];
                        iCurveIndex++;
                    }
                    else
                    {
                        iClearCount++;
                    }

                    MoveActionIndex(i, iIndex);
                }
            }
            else if (m_pNumberOption.m_pNum[m_iClearCount] == eNumberType.None)
            {
                // None: markers ahead of the character stay visible and passed ones disappear, so
                // the path is erased as it is traced.
                for (int i = 0; i < m_pActionObject.Count; i++)
                {
                    if (m_pActionIndex[i] > m_iCurDetailPoint)
                    {
                        m_pActionObject[i].SetActive(true);
                    }
                    else
                    {
                        m_pActionObject[i].SetActive(false);
                    }
                }
            }
            else if (m_pNumberOption.m_pNum[m_iClearCount] == eNumberType.Show)
            {
                // Show: the reverse, so markers appear once passed. In both modes a marker exactly
                // on the current index is hidden.
                for (int i = 0; i < m_pActionObject.Count; i++)
                {
                    if (m_pActionIndex[i] < m_iCurDetailPoint)
                    {
                        m_pActionObject[i].SetActive(true);
                    }
                    else
                    {
                        m_pActionObject[i].SetActive(false);
                    }
                }
            }


        }

        /// <summary>
        /// Places the character on its current point and turns it toward the next one; on the last
        /// point it keeps the direction of the final step.
        /// </summary>
        void MoveChar()
        {
            m_objChar.transform.position = m_pDetailPoint[m_iCurDetailPoint];

            float fRot = 0;

            if (m_iCurDetailPoint < m_pDetailPoint.Count - 1)
            {
                Vector3 vWinDir = m_pDetailPoint[m_iCurDetailPoint + 1] - m_objChar.transform.position;
                fRot = Mathf.Atan2(vWinDir.y, vWinDir.x) * Mathf.Rad2Deg;
            }
            else
            {
                Vector3 vCurDir = m_pDetailPoint[m_pDetailPoint.Count - 1] - m_pDetailPoint[m_pDetailPoint.Count - 2];
                fRot = Mathf.Atan2(vCurDir.y, vCurDir.x) * Mathf.Rad2Deg;
            }

            m_objChar.transform.rotation = Quaternion.Euler(0, 0, fRot);

        }


        /// <summary>
        /// Builds markers from the current entry's prefab. Draw gets one marker per point, all
        /// started at point 0. Other modes place a marker at each point at least fGap from the
        /// previous marker, measured from point 0, so point 0 itself gets none. With points 0.05
        /// apart and an fGap of 0.2, that is roughly every fourth point.
        /// </summary>
        void CreateLineActionobject()
        {
            m_pActionIndex.Clear();
            m_pActionObject.Clear();

            //타겟 이미지
            GameObject Target = m_pNumberOption.m_objTarget[m_iClearCount];
            //오브젝트간의 간격
            float fGap = m_pNumberOption.m_fGap[m_iClearCount];

            if (m_pNumberOption.m_pNum[m_iClearCount] == eNumberType.Draw)
            {
                for (int i = 0; i < m_pDetailPoint.Count; i++)
                {
                    CreateActionobject(m_pDetailPoint[0], Target);
                }
                return;
            }


            for (int i = 0; i < m_pDetailPoint.Count; i++)
            {
                int iBeforeIndex = 0;

                if (m_pActionIndex.Count > 0)
                    iBeforeIndex = m_pActionIndex[m_pActionIndex.Count - 1];



                float fUnLoaderDis = Vector2.Distance((Vector2)m_pDetailPoint[iBeforeIndex], (Vector2)m_pDetailPoint[i]);

                if (fUnLoaderDis >= fGap)
                {
                    CreateActionobject(m_pDetailPoint[i], Target);
                    m_pActionIndex.Add(i);
                }
            }
        }

        /// <summary>
        /// Falls back to the current entry's prefab, and the name carries the marker's index in
        /// m_pActionObject.
        /// </summary>
        void CreateActionobject(Vector3 pos, GameObject objLoad = null)
        {
            if (objLoad == null)
                objLoad = m_pNumberOption.m_objTarget[m_iClearCount];

            GameObject obj = Instantiate(objLoad);
            obj.name = "Obejct_" + m_pActionObject.Count;

            obj.transform.SetParent(m_objActionObejct);
            obj.transform.localScale = Vector3.one;
            obj.transform.position = pos;
            m_pActionObject.Add(obj);
        }

        void ClearObjList()
        {
            for (int i = 0; i < m_objList.Count; i++)
            {
                m_objList[i].Clear();
            }
            m_objList.Clear();

        }

        /// <summary>
        /// Nothing to track until numberSetting has built a path.
        /// </summary>
        void LateUpdate()
        {
            if (m_pDetailPoint.Count == 0)
                return;

            CalculationDis();
        }


        /// <summary>
        /// 오브젝트 도착했는지 체크
        /// </summary>
        void CalculationDis(bool bReset = false)
        {
            if (!m_bDrag)
                return;


            if (m_bComplete)
                return;


            // Follows the first touch only, converted to world space; with bReset the character's
            // own position is used instead.
            Vector2 touchPos = Input.GetTouch(0).position;
            Vector3 pos = Camera.main.ScreenToWorldPoint(touchPos);


            if (bReset)
                pos = m_objChar.transform.position;


            // If any path point lies within 1.5 units, the character moves to the nearest point
            // around its index; otherwise the touch has left the path and the character glides
            // back.
            if (m_pDetailPoint.Exists(n => Vector2.Distance(n, pos) < 1.5f))
            {
                CheckCurDetailPoint(pos);

                //도착했을때 누적된 점 보다 10점 이하로 떨어졌으면
                if (m_iCurDetailPoint >= m_pDetailPoint.Count - 10)
                {
                    // Any index in the last 10 points counts as finished: the index is set to the
                    // second-to-last point, the character hides, and m_icorrectNum goes up before
                    // OnCorrected receives it. With 200 points, any index from 190 on completes.
                    m_iCurDetailPoint = m_pDetailPoint.Count - 2;
                    m_bComplete = true;

                    m_icorrectNum++;

                    m_objChar.SetActive(false);

                    OnCorrected.Invoke(m_icorrectNum);
                }

                MoveChar();
                CheckActionObject();
            }
            else
            {
                ResetDrag(true);
            }
        }

        /// <summary>
        /// Searches from 10 before the current index to just under 10 after it, skips points more
        /// than 5 away, and moves to the nearest. The small window keeps the character from jumping
        /// to a distant part of the path that passes nearby. At index 30 it tests 20 to 39, so one
        /// frame advances at most 9 points.
        /// </summary>
        void CheckCurDetailPoint(Vector2 pPoint)
        {
            int iStartIndex = m_iCurDetailPoint - 10;
            if (iStartIndex < 0)
                iStartIndex = 0;

            int iEndIndex = m_iCurDetailPoint + 10;
            if (iEndIndex >= m_pDetailPoint.Count)
                iEndIndex = m_pDetailPoint.Count - 1;

            float fMinDis = 100000;

            int iNearestIndex = -1;

            for (int i = iStartIndex; i < iEndIndex; i++)
            {
                float fDis = Vector2.Distance(pPoint, m_pDetailPoint[i]);

                if (fDis > 5)
                    continue;

                if (fDis < fMinDis)
                {
                    fMinDis = fDis;
                    iNearestIndex = i;
                }
            }

            if (iNearestIndex > 0)
            {
                m_iCurDetailPoint = iNearestIndex;
            }
        }


        #region baseFunc
        /// <summary>
        /// 3. 초기 설정
        /// </summary>
        void BaseAwake()
        {
            // Looks up scene objects by fixed names under Activity Canvas, so the hierarchy must
            // keep those names.
            m_objGame = GameObject.Find("Activity Canvas").gameObject;
            m_pSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();

            m_objDrawNumber = m_objGame.transform.Find("DrawNumber").gameObject;
            m_objChar = m_objDrawNumber.transform.Find("Char").gameObject;
            m_objActionObejct = m_objDrawNumber.transform.Find("ActionObject");

            m_pMathMon = m_objGame.transform.Find("MathMon").GetComponent<SkeletonGraphic>();
            m_TrNumberBoard = m_objGame.transform.Find("NumberBoard");

            List<int> listNumer = new List<int>() { 4, 5, 6, 7 };
            Utillity.ShuffleNumber<int>(listNumer);

            m_pTargetNum.Add(3);
            m_pTargetNum.AddRange(listNumer);

            Transform TrLineRoot = m_objGame.transform.Find("LineRoot");

            for (int i = 0; i < TrLineRoot.childCount; i++)
            {
                Transform Tr = TrLineRoot.GetChild(i);
                // Tr is declared inside the loop, so each listener keeps its own cookie.
                Tr.Find("Image").GetComponent<Button>().onClick.AddListener(() => { ClickObject(Tr.gameObject); });
            }

            // The numeral stays hidden until DrawAction, but its path is built now from the world
            // positions of the inactive objects.
            m_objDrawNumber.SetActive(false);
            numberSetting();
        }

        private void ClickObject(GameObject obj)
        {
            if (!m_bIntro)
                return;

            if (m_bAction)
                return;

            m_bAction = true;
            StartCoroutine(AnswerAction(obj));
        }

        void Start()
        {
            BaseAwake();
        }

        public override void SetQuiz()
        {
            // Each completed trace advances m_icorrectNum, so the rounds run through m_pTargetNum
            // in order.
            m_iTargetNum = m_pTargetNum[m_icorrectNum];


            m_bIntro = false;

            m_pMathMon.timeScale = 1.0f;
            SettingObject();


            // Parks the skeleton high up for the run-in and shrinks the board; clearing
            // m_bComplete lets the next trace be tracked.
            m_pMathMon.transform.localPosition = new Vector3(0, 500, 0);
            m_TrNumberBoard.transform.localScale = Vector3.one * 0.2f;
            m_TrNumberBoard.Find("Text").gameObject.SetActive(true);
            m_pMathMon.transform.Find("Bone").gameObject.SetActive(false);


            m_TrNumberBoard.Find("Text").GetComponent<Text>().text = m_iTargetNum.ToString();

            m_bDrag = false;
            m_bComplete = false;
            m_bAction = false;


            m_objDrawNumber.SetActive(false);
        }



        /// <summary>
        /// Shows one line and cookie per remaining count and hides the rest in both LineRoot and
        /// LineRoot2, whose children match by index. Line heights alternate between 300 and 200
        /// with the cookie at the line's end, and each cookie gets a random one of the first three
        /// button sprites.
        /// </summary>
        void SettingObject()
        {
            Transform TrLineRoot = m_objGame.transform.Find("LineRoot");
            Transform TrLineRoot2 = m_objGame.transform.Find("LineRoot2");

            bool bShift = false;

            for (int i = 0; i < TrLineRoot.childCount; i++)
            {
                if (i >= m_iTargetNum)
                {
                    TrLineRoot.GetChild(i).gameObject.SetActive(false);
                    TrLineRoot2.GetChild(i).gameObject.SetActive(false);
                    continue;
                }
                else
                {


                    TrLineRoot2.GetChild(i).gameObject.SetActive(true);
                    TrLineRoot.GetChild(i).gameObject.SetActive(true);

                    Transform Tr = TrLineRoot.GetChild(i);

                    RectTransform rectTr = Tr.Find("Line").GetComponent<RectTransform>();
                    Vector2 vSize = rectTr.sizeDelta;
                    if (bShift)
                        vSize.y = 200;
                    else
                        vSize.y = 300;

                    bShift = !bShift;
                    rectTr.sizeDelta = vSize;


                    Image image = Tr.transform.Find("Image").GetComponent<Image>();
                    image.gameObject.SetActive(true);
                    image.transform.localPosition = new Vector3(0, -vSize.y);
                    image.sprite = m_pBtnCookie[UnityEngine.Random.Range(0, 3)];
                    image.SetNativeSize();
                }
            }

            MakeGrid makeGrid = TrLineRoot.GetComponent<MakeGrid>();
            // The row is 440 wide for up to five cookies, plus 110 per extra cookie, split into
            // count - 1 integer gaps: 7 gives 660 / 6 = 110, 3 gives 440 / 2 = 220 and 4 gives
            // 146.
            int iNow = m_iTargetNum - 5; //5개보다 큰수
            if (iNow < 0) iNow = 0;
            int iMax = 110 * iNow;
            int iTotalSize = 440 + iMax;

            makeGrid.m_fOffSet = iTotalSize / (m_iTargetNum - 1);
            makeGrid.Reposition();


            // LineRoot2 uses the same spacing so that its children stay lined up with LineRoot's.
            MakeGrid TrLineRoot2makegrid = m_objGame.transform.Find("LineRoot2").GetComponent<MakeGrid>();

            TrLineRoot2makegrid.m_fOffSet = makeGrid.m_fOffSet;
            TrLineRoot2makegrid.Reposition();


            // The board appears only after the entry animation.
            m_TrNumberBoard.gameObject.SetActive(false);





        }



        /// <summary>
        /// 2. 문제풀기 버튼시
        /// </summary>
        public override void StartQuiz()
        {
            StartCoroutine(StartAction());
        }
        #endregion

        /// <summary>
        /// During the run-in, LineRoot sits just before the pole in sibling order, so the pole
        /// draws over it; afterwards LineRoot goes back to index 1. Clicks unlock only after the
        /// 2-second run and the landing at -500.
        /// </summary>
        IEnumerator StartAction()
        {
            int iPoleIndex = m_objGame.transform.Find("pole").GetSiblingIndex();
            m_objGame.transform.Find("LineRoot").SetSiblingIndex(iPoleIndex - 1);

            m_pMathMon.AnimationState.SetAnimation(0, "run", true);

            m_pMathMon.transform.DOLocalMoveY(-550, 2f);

            yield return new WaitForSeconds(2f);

            m_pMathMon.transform.DOLocalMoveY(-500, 0.2f);
            m_pMathMon.AnimationState.SetAnimation(0, "idle", true);


            m_bIntro = true;
            m_TrNumberBoard.gameObject.SetActive(true);
            m_objGame.transform.Find("LineRoot").SetSiblingIndex(1);
        }
        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Eats one cookie: it swaps in the eating sprite, moves the skeleton sideways at 3 units
        /// per second (6 units apart takes 2 s), and jumps so its Bone lines up with the cookie
        /// plus 0.5. It then hides the cookie and lands. The line is parented under EatObject
        /// during the animation and then returned to its line root as the last child.
        /// </summary>
        IEnumerator AnswerAction(GameObject obj)
        {

            Transform TrLineRoot = obj.transform.parent;
            obj.transform.SetParent(m_objGame.transform.Find("EatObject"));

            Image pImage = obj.transform.Find("Image").GetComponent<Image>();

            // The sprite must be one of m_pBtnCookie, as SettingObject sets it, so that the index
            // also matches in m_pCookie.
            int iImageIndex = m_pBtnCookie.FindIndex(n => n == pImage.sprite);

            pImage.sprite = m_pCookie[iImageIndex];
            pImage.SetNativeSize();

            float fMoveTime = Math.Abs(m_pMathMon.transform.position.x - obj.transform.position.x) / 3f;
            m_pMathMon.transform.DOMoveX(obj.transform.position.x, fMoveTime);
            m_pMathMon.AnimationState.SetAnimation(0, "gogo", true);

            yield return new WaitForSeconds(fMoveTime);

            float BoneY = m_pMathMon.transform.Find("Bone").position.y;
            float ImageY = obj.transform.Find("Image").position.y;
            float MathMonY = m_pMathMon.transform.position.y;

            MathMonY += ImageY - BoneY + 0.5f;

            m_pMathMon.transform.DOMoveY(MathMonY, 0.5f);


            m_pMathMon.AnimationState.SetAnimation(0, "jump", false);

            yield return new WaitForSeconds(0.3f);

            m_pMathMon.transform.Find("Bone").gameObject.SetActive(true);

            yield return new WaitForSeconds(0.3f);

            obj.transform.Find("Image").gameObject.SetActive(false);

            m_pMathMon.transform.DOLocalMoveY(-500, 0.5f);
            m_pMathMon.AnimationState.SetAnimation(0, "jump2", false);
            yield return new WaitForSeconds(0.5f);

            m_pMathMon.transform.Find("Bone").gameObject.SetActive(false);

            obj.transform.SetParent(TrLineRoot);


            m_pMathMon.AnimationState.SetAnimation(0, "clear", true);

            yield return new WaitForSeconds(1f);
            m_iTargetNum--;






            // If cookies remain, clicks reopen. After the last cookie, m_bAction stays set, and
            // the numeral is drawn 2 s after the board pulse starts.
            if (m_iTargetNum > 0)
            {
                m_bAction = false;

                m_pMathMon.AnimationState.SetAnimation(0, "idle", true);
                StartCoroutine(UpdateNumber()); //숫자
            }
            else
            {
                StartCoroutine(UpdateNumber()); //숫자

                yield return new WaitForSeconds(2f);

                StartCoroutine(DrawAction());
            }

        }



        /// <summary>
        /// Shows the new count, then pulses the text between scale 7 and scale 5 twice over 0.8 s.
        /// </summary>
        IEnumerator UpdateNumber()
        {
            m_TrNumberBoard.Find("Text").GetComponent<Text>().text = m_iTargetNum.ToString();

            m_TrNumberBoard.Find("Text").DOScale(7, 0.2f);
            yield return new WaitForSeconds(0.2f);
            m_TrNumberBoard.Find("Text").DOScale(5, 0.2f);
            yield return new WaitForSeconds(0.2f);
            m_TrNumberBoard.Find("Text").DOScale(7, 0.2f);
            yield return new WaitForSeconds(0.2f);
            m_TrNumberBoard.Find("Text").DOScale(5, 0.2f);
            yield return new WaitForSeconds(0.2f);



            yield break;

        }

        /// <summary>
        /// Puts marker iIndex on point iPosIndex, or on its own index when iPosIndex is -1 (the
        /// Draw layout of one marker per point), facing along the path as MoveChar does.
        /// </summary>
        void MoveActionIndex(int iIndex, int iPosIndex = -1)
        {
            if (iPosIndex == -1)
                iPosIndex = iIndex;

            m_pActionObject[iIndex].transform.position = m_pDetailPoint[iPosIndex];


            float fRot = 0;

            if (iPosIndex + 1 < m_pDetailPoint.Count)
            {
                Vector3 vWinDir = m_pDetailPoint[iPosIndex + 1] - m_pDetailPoint[iPosIndex];
                fRot = Mathf.Atan2(vWinDir.y, vWinDir.x) * Mathf.Rad2Deg;
            }
            else
            {
                Vector3 vCurDir = m_pDetailPoint[m_pDetailPoint.Count - 1] - m_pDetailPoint[m_pDetailPoint.Count - 2];
                fRot = Mathf.Atan2(vCurDir.y, vCurDir.x) * Mathf.Rad2Deg;
            }

            m_pActionObject[iIndex].transform.rotation = Quaternion.Euler(0, 0, fRot);
        }

        /// <summary>
        /// Freezes the skeleton, enlarges the board and plays the numeral: markers sweep out along
        /// the path, the filled image fades, and then the character appears at the start ready to
        /// trace.
        /// </summary>
        IEnumerator DrawAction()
        {
            m_pMathMon.timeScale = 0;


            m_TrNumberBoard.DOScale(1, 1f);
            m_TrNumberBoard.Find("Text").gameObject.SetActive(false);
            m_objDrawNumber.transform.Find("NonDotted").gameObject.SetActive(true);
            m_objDrawNumber.transform.Find("FxImage").gameObject.SetActive(false);
            m_objChar.gameObject.SetActive(false);
            yield return new WaitForSeconds(1f);


            m_objDrawNumber.gameObject.SetActive(true);
            // Puts the markers in their start layout before the sweep moves them.
            ResetDrag();
            float fTime = 0;
            float fBeforeTime = Time.time;

            int iBeforeIndex = 0;
            int iCurIndex = 0;

            while (true)
            {
                fTime += Time.time - fBeforeTime;
                // The sweep covers the whole path in 2 s: with 200 points, 1 s in gives index 100.
                // Each frame moves only the markers for points newly reached.
                iCurIndex = (int)((float)m_pDetailPoint.Count * fTime / 2f);


                if (iCurIndex > m_pDetailPoint.Count)
                    iCurIndex = m_pDetailPoint.Count;


                for (int i = iBeforeIndex; i < iCurIndex; i++)
                {
                    // Draw has a marker on every point; the other types only on the points in
                    // m_pActionIndex.
                    if (m_pNumberOption.m_pNum[m_iClearCount] == eNumberType.Draw)
                        MoveActionIndex(i);
                    else if (m_pActionIndex.Contains(i))
                        MoveActionIndex(m_pActionIndex.IndexOf(i), i);
                }

                fBeforeTime = Time.time;
                iBeforeIndex = iCurIndex;

                if (iCurIndex >= m_pDetailPoint.Count)
                    break;


                yield return null;
            }

            m_objActionObejct.gameObject.SetActive(false);



            float WaitTime = 2f;
            // Alpha drops by 0.015 every 0.03 s, about 67 steps from alpha 1, so the fade takes
            // roughly 2 s.
            float fColor = 0.03f / WaitTime;
            Color BaseColor = new Color(76 / 255f, 71 / 255f, 195 / 255f);
            Color pColor = BaseColor;
            m_objDrawNumber.transform.Find("FxImage").gameObject.SetActive(true);
            m_objDrawNumber.transform.Find("NonDotted").gameObject.SetActive(false);

            Image pImage = m_objDrawNumber.transform.Find("FxImage").GetComponent<Image>();
            pImage.color = pColor;

            while (true)
            {
                pColor.a -= fColor;
                pImage.color = pColor;

                if (pColor.a <= 0)
                    break;


                yield return new WaitForSeconds(0.03f);
            }

            yield return new WaitForSeconds(.5f);


            // The markers get the base colour before the final reset puts them and the character
            // back at the start.
            m_objChar.gameObject.SetActive(true);
            for (int i = 0; i < m_pActionObject.Count; i++)
            {
                pColor.a -= 0.06f;
                m_pActionObject[i].GetComponentInChildren<Image>().color = BaseColor;

            }




            ResetDrag();
            m_objActionObejct.gameObject.SetActive(true);
            m_objDrawNumber.transform.Find("FxImage").gameObject.SetActive(false);
        }

    }
}
