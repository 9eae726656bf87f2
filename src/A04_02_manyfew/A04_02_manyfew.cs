using Com.ValvaNex.Kidmath.Activity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace A04_02_manyfew
{
    /// <summary>
    /// Unfinished activity: it finds scene objects at start, but every quiz step and coroutine does
    /// nothing yet.
    /// </summary>
    public class A04_02_manyfew : ActivityBase
    {
        int m_icorrectNum = 0;

        SoundManager m_pSoundManager;
        GameObject m_objGame;
        // Start is called before the first frame update
        void Start()
        {
            BaseAwake();

        }
        #region baseFunc
        /// <summary>
        /// 3. 초기 설정
        /// </summary>
        void BaseAwake()
        {
            m_objGame = GameObject.Find("Activity Canvas").gameObject;
            m_pSoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();

        }

        /// <summary>
        /// 1.매번 Award호출시 초기화
        /// </summary>
        public override void SetQuiz()
        {
        }
        /// <summary>
        /// 2. 문제풀기 버튼시
        /// </summary>
        public override void StartQuiz()
        {
        }
        #endregion
        IEnumerator StartAction()
        {
            yield break;
        }

        IEnumerator FxAction()
        {
            yield break;
        }

        IEnumerator AnswerAction(bool bLeft)
        {
            yield break;
        }

        IEnumerator wrongAction()
        {
            yield break;
        }

        IEnumerator PauseDrag(float fTime = 0.5f)
        {
            yield break;
        }
    }
}
