using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Spine.Unity;
using Com.ValvaNex.Kidmath.Activity;

namespace A03_04_table
{
    public class A03_04_table : ActivityBase
    {
        public Sprite m_pSpriteOutLine;
        public Sprite m_pSpriteNomal;

        int m_icorrectNum;
        Dictionary<Transform, int> m_pLeverData = new Dictionary<Transform, int>();
        SoundManager m_pSoundManager;
        GameObject m_objGame;
        Transform m_TrDoor;
        SkeletonGraphic m_pMathMon;
        Transform m_TrFood;
        Transform m_TrLever;
        Text m_pTextLeft;
        Text m_pTextRight;
        GameObject m_objDragLever;
        float m_fLLimit, m_fRLimit;
        public bool m_bTest;
        int m_iLeftNum;
        int m_iRightNum = 1;
        Coroutine m_pAnswerAction;
        Transform m_TrFx;
        Transform m_TrFxFood;
        bool m_bAction;

        void BaseAwake()
        {
            m_objGame = GameObject.Find("Activity Canvas").gameObject;
            m_pSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
            m_TrDoor = m_objGame.transform.Find("Door");
            m_pMathMon = m_objGame.transform.Find("Mathmon").GetComponent<SkeletonGraphic>();
            m_pTextLeft = m_objGame.transform.Find("Text_Left").GetComponent<Text>();
            m_pTextRight = m_objGame.transform.Find("Text_Right").GetComponent<Text>();
            m_TrLever = m_objGame.transform.Find("Door/Lever");
            m_TrFood = m_objGame.transform.Find("Food");
            m_TrFx = m_objGame.transform.Find("FxImage");

            m_TrFx.localScale = Vector3.zero;

            m_fLLimit = m_TrLever.TransformPoint(-145f, 0, 0).x;
            m_fRLimit = m_TrLever.TransformPoint(145f, 0, 0).x;

            m_TrFxFood = m_objGame.transform.Find("FxFood");

            for (int i = 0; i < m_TrLever.childCount; i++)
            {
                GameObject obj = m_TrLever.GetChild(i).gameObject;


                EventTrigger trigger = obj.GetComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();

                entry.eventID = EventTriggerType.Drag;

                entry.callback.AddListener((eventdata) =>
                {
                    ObjectDrag(obj);
                });

                trigger.triggers.Add(entry);
            }
        }

        private void Start()
        {
            BaseAwake();
        }

        public override void SetQuiz()
        {
            List<int> list = new List<int>() { 1, 2, 3, 4 };
            Utillity.ShuffleNumber(list);

            m_iLeftNum = list[0];
            m_iRightNum = list[1];


            m_pTextLeft.text = m_iLeftNum.ToString();
            m_pTextRight.text = m_iRightNum.ToString();


            m_pTextLeft.transform.localScale = Vector3.zero;
            m_pTextRight.transform.localScale = Vector3.zero;


            m_pMathMon.transform.localPosition = new Vector3(-392, -362);
            m_pMathMon.transform.localRotation = Quaternion.Euler(0, 0, 0);


            m_TrDoor.transform.localPosition = new Vector3(0, 600);

            m_TrFood.transform.localPosition = new Vector3(-272, -270);
            m_TrFood.transform.localScale = Vector3.zero;
            int randIndex = Random.Range(0, m_TrFood.childCount);
            for (int i = 0; i < 3; i++)
            {
                if (randIndex == i)
                {
                    m_TrFood.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    m_TrFood.GetChild(i).gameObject.SetActive(false);
                }
            }


            m_pMathMon.timeScale = 1.0f;

            SettingLever(list);
        }

        public void SettingLever(List<int> plist)
        {
            m_pLeverData.Clear();

            List<int> LeverList = new List<int>();

            LeverList.Add(0);
            LeverList.Add(1);

            LeverList.Add(Random.Range(0, 2));
            LeverList.Add(Random.Range(0, 2));
            LeverList.Add(Random.Range(0, 2));


            for (int i = 0; i < 5; i++)
            {
                GameObject obj = m_TrLever.GetChild(i).gameObject;
                obj.GetComponent<Image>().sprite = m_pSpriteOutLine;
                obj.GetComponent<Image>().SetNativeSize();

                obj.transform.localScale = Vector3.zero;
                obj.transform.Find("FX").localScale = Vector3.zero;

                Vector3 pos = obj.transform.localPosition;
                pos.x = 0;
                obj.transform.localPosition = pos;

                int iIndex = i;
                Utillity.ChildAction(obj.transform, (Transform target) =>
                {
                    if (target.name == "Star_" + plist[LeverList[iIndex]].ToString())
                    {
                        target.gameObject.SetActive(true);
                    }
                    else if (target.name != "FX")
                    {
                        target.gameObject.SetActive(false);
                    }
                });

                m_pLeverData.Add(m_TrLever.GetChild(i), plist[LeverList[iIndex]]);
            }

            StartCoroutine(PauseDrag(0.5f));
        }

        public void ObjectDrag(GameObject obj)
        {
            if (m_bAction)
            {
                return;
            }
            m_objDragLever = obj;
            m_objDragLever.transform.localScale = Vector3.one * 1.2f;
        }

        public override void StartQuiz()
        {
            StartCoroutine(StartAction());
        }

        IEnumerator StartAction()
        {
            m_TrFx.localPosition = new Vector3(-298, -256);
            m_TrFx.localRotation = Quaternion.Euler(0, 0, 90);
            m_pMathMon.timeScale = 1.0f;
            m_pMathMon.AnimationState.SetAnimation(0, "intro_idle", true);

            yield return new WaitForSeconds(1.0f);

            m_pMathMon.AnimationState.SetAnimation(0, "outro_perpormance", false);

            m_TrFood.transform.DOScale(0.4f, 1.0f);

            yield return new WaitForSeconds(0.35f);

            m_pSoundManager.PlayFXSound(0);

            m_TrFood.transform.localPosition = new Vector3(-272, -270);
            m_TrFood.GetComponent<DOTweenPath>().DORestart();

            yield return new WaitForSeconds(0.35f);

            m_pMathMon.AnimationState.SetAnimation(0, "intro_idle", true);
            m_pMathMon.timeScale = 0.3f;

            yield return new WaitForSeconds(1.5f);

            m_TrDoor.GetComponent<DOTweenAnimation>().DORestart();
            m_pSoundManager.PlayFXSound(1);

            yield return new WaitForSeconds(1.5f);

            Utillity.ChildAction(m_TrLever, (Transform target) =>
            {
                target.GetComponent<DOTweenAnimation>().DORestart();
            });

            m_pSoundManager.PlayFXSound(2);

            yield return new WaitForSeconds(1.5f);

            m_pTextLeft.GetComponent<DOTweenAnimation>().DORestart();
            m_pTextRight.GetComponent<DOTweenAnimation>().DORestart();
        }

        IEnumerator FxAction()
        {
            m_pSoundManager.PlayFXSound(0);
            Image pImage = m_TrFx.GetComponent<Image>();

            m_TrFx.localScale = Vector3.zero;
            m_TrFx.DOScale(3.0f, 3.0f);
            pImage.color = Color.white;

            Color pColor = Color.white;
            while(true)
            {
                pColor.a -= 0.03f;
                pImage.color = pColor;
                if(pColor.a <= 0)
                {
                    break;
                }
                yield return new WaitForSeconds(0.03f);
            }

        }

        private void Update()
        {
            if (m_objDragLever == null || m_bAction)
            {
                return;
            }

            bool isTouch = false;

#if UNITY_EDITOR
            isTouch = Input.GetMouseButton(0);
#else
            isTouch = Input.touchCount > 0;
#endif

            if (isTouch)
            {
                Vector3 vTouch;
#if UNITY_EDITOR
                vTouch = Input.mousePosition;
#else
                vTouch = Input.GetTouch(0).position;
#endif

                vTouch = Camera.main.ScreenToWorldPoint(vTouch);
                Vector3 vTarget = m_objDragLever.transform.position;

                if (vTouch.x > m_fRLimit * 0.8f)
                {
                    vTarget.x = m_fRLimit;
                    m_objDragLever.transform.position = vTarget;
                    CheckLever(false);
                }
                else if (vTouch.x < m_fLLimit * 0.8f)
                {
                    vTarget.x = m_fLLimit;
                    m_objDragLever.transform.position = vTarget;
                    CheckLever(true);
                }
                else
                {
                    vTarget.x = vTouch.x;
                    m_objDragLever.transform.position = vTarget;
                }
            }
            else
            {
                m_objDragLever.transform.DOMoveX(m_TrLever.position.x, 0.5f);
                StartCoroutine(PauseDrag(0.5f));
                m_objDragLever.transform.localScale = Vector3.one;
                m_objDragLever = null;
            }
        }

        public bool CheckLever(bool bLeft)
        {
            int iPos = bLeft ? m_iLeftNum : m_iRightNum;
            bool bTrue = false;

            if (m_pLeverData[m_objDragLever.transform] == iPos)
            {
                m_pSoundManager.PlayFXSound(4);
                if (m_pAnswerAction != null)
                {
                    StopCoroutine(m_pAnswerAction);
                }
                m_pAnswerAction = StartCoroutine(AnswerAction(bLeft));
                bTrue = true;
            }
            else
            {
                m_pSoundManager.PlayFXSound(3);
                StartCoroutine(wrongAction());
                bTrue = false;
            }

            m_objDragLever.transform.localScale = Vector3.one;
            m_objDragLever = null;
            return bTrue;
        }

        IEnumerator AnswerAction(bool bLeft)
        {
            m_objDragLever.transform.Find("FX").DOScale(1.0f, 1.0f);

            if (bLeft)
            {
                m_objDragLever.transform.Find("FX/Fx_left").gameObject.SetActive(true);
                m_objDragLever.transform.Find("FX/Fx_right").gameObject.SetActive(false);
            }
            else
            {
                m_objDragLever.transform.Find("FX/Fx_left").gameObject.SetActive(false);
                m_objDragLever.transform.Find("FX/Fx_right").gameObject.SetActive(true);
            }

            m_objDragLever.GetComponent<Image>().sprite = m_pSpriteNomal;
            m_objDragLever.GetComponent<Image>().SetNativeSize();

            var et = m_objDragLever.GetComponent<EventTrigger>();
            et.enabled = false;

            m_pLeverData.Remove(m_objDragLever.transform);

            int iLeverCount = m_pLeverData.Count;

            m_pMathMon.timeScale = 1.0f;
            m_pMathMon.AnimationState.SetAnimation(0, "outro_perpormance", false);

            if (iLeverCount > 0)
            {
                yield return new WaitForSeconds(0.7f);

                m_pMathMon.AnimationState.SetAnimation(0, "intro_idle", true);
                m_pMathMon.timeScale = 0.3f;
            }
            else
            {
                StartCoroutine(FxAction());
                yield return new WaitForSeconds(0.7f);

                m_pMathMon.AnimationState.SetAnimation(0, "intro_idle", true);
                m_pMathMon.timeScale = 1.0f;

                StartCoroutine(EndFXFood());
                
                m_pSoundManager.PlayFXSound(5);

                m_TrDoor.transform.DOLocalMoveY(50, 0.5f);
                yield return new WaitForSeconds(0.2f);
                m_TrDoor.transform.DOLocalMoveY(200, 0.5f);

                yield return new WaitForSeconds(0.2f);
                m_TrDoor.transform.DOLocalMoveY(600, 1.0f);

                yield return new WaitForSeconds(0.3f);

                m_pMathMon.AnimationState.SetAnimation(0, "clear_run", true);
                m_pMathMon.transform.DOLocalMoveX(392, 2.0f);
                m_pSoundManager.PlayFootSound(true, 0.3f, new int[] { 7, 8 });

                yield return new WaitForSeconds(2.0f);
                m_pSoundManager.PlayFootSound(false);

                m_pMathMon.transform.localRotation = Quaternion.Euler(0, 180, 0);
                m_pMathMon.AnimationState.SetAnimation(0, "outro_perpormance", false);
                yield return new WaitForSeconds(0.35f);

                m_TrFx.localPosition = new Vector3(272, -256);
                m_TrFx.localRotation = Quaternion.Euler(0, 180, 90);
                StartCoroutine(FxAction());

                yield return new WaitForSeconds(0.35f);

                m_pMathMon.AnimationState.SetAnimation(0, "intro_idle", true);

                yield return new WaitForSeconds(0.5f);
                m_pSoundManager.PlayFXSound(6);
                yield return new WaitForSeconds(1.0f);
                Debug.Log("an2");

                m_icorrectNum++;
                OnCorrected.Invoke(m_icorrectNum);
            }
        }

        IEnumerator EndFXFood()
        {
            List<Transform> objList = new List<Transform>();

            for (int j = 0; j < m_TrFxFood.childCount; j++)
            {
                Transform trItem = m_TrFxFood.GetChild(j);

                for (int i = 0; i < trItem.childCount; i++)
                {
                    Transform obj = trItem.GetChild(i);
                    obj.transform.localScale = Vector3.one;
                    float fx = 200 - 100 * i;
                    obj.transform.localPosition = new Vector3(fx, 0, 0);
                    GameObject pFx = Instantiate(m_TrFood.gameObject);
                    pFx.name = "Fx";

                    pFx.transform.SetParent(obj);
                    pFx.transform.localScale = Vector3.one * 0.4f;
                    pFx.transform.localPosition = Vector3.zero;
                    objList.Add(obj);
                }
            }

            m_TrFood.localScale = Vector3.zero;

            yield return new WaitForSeconds(4.0f);
            for (int i = 0; i < objList.Count; i++)
            {
                objList[i].DOLocalMoveY(50, 0.5f);
                objList[i].DOScale(1.5f, 2.0f);
            }

            yield return new WaitForSeconds(0.3f);

            for (int i = 0; i < objList.Count; i++)
            {
                float fx = Random.Range(-500, 500);
                objList[i].DOLocalMoveX(fx, 1.0f);
                objList[i].DOMoveY(-15, 1.5f);
            }

            yield return new WaitForSeconds(2.0f);

            for (int i = 0; i < objList.Count; i++)
            {
                Destroy(objList[i].GetChild(0).gameObject);
            }
        }

        IEnumerator wrongAction()
        {
            m_bAction = true;
            StartCoroutine(PauseDrag(1.0f));

            GameObject obj = m_objDragLever;

            Vector3 pos = obj.transform.localPosition;
            obj.transform.localPosition = new Vector3(pos.x - 10, pos.y);

            yield return new WaitForSeconds(0.1f);
            obj.transform.localPosition = new Vector3(pos.x + 10, pos.y);

            yield return new WaitForSeconds(0.1f);
            obj.transform.localPosition = new Vector3(pos.x - 10, pos.y);

            yield return new WaitForSeconds(0.1f);
            obj.transform.localPosition = new Vector3(pos.x + 10, pos.y);

            yield return new WaitForSeconds(0.1f);
            obj.transform.localPosition = new Vector3(pos.x, pos.y);


            yield return new WaitForSeconds(0.1f);

            obj.transform.DOLocalMoveX(0, 0.5f);
            yield return new WaitForSeconds(0.5f);
            m_bAction = false;
        }

        IEnumerator PauseDrag(float fTime = 0.5f)
        {
            foreach (var k in m_pLeverData)
            {
                k.Key.GetComponent<EventTrigger>().enabled = false;
            }
            yield return new WaitForSeconds(fTime);
            foreach (var k in m_pLeverData)
            {
                k.Key.GetComponent<EventTrigger>().enabled = true;
            }
        }
    }
}
