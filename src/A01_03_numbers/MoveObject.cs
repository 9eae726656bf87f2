/*
 * Moves a fish around a rectangle in its parent's local space: it waits m_fDelayTIme, picks a
 * random destination with SetPos, glides there at m_fMoveSpeed and repeats. SetObject configures
 * it and picks the first leg, and StopObject, Action and Idle let the fishing game pause it and
 * toggle turning. While m_bRotation is false, SetPos still picks targets but leaves the facing
 * unchanged.
 */
using System;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

namespace A01_03_numbers
{
public class MoveObject : MonoBehaviour                                                 // 물고기가 움직여 다니는 스크립트
{
    public float m_fCurTime;
    public float m_fDelayTIme = .5f;
    public float m_fMoveSpeed = 300;
    public Vector3 m_pLeftBottom;
    public Vector3 m_pRightTop;
    public Vector3 m_pTargetPos;
    /// <summary>
    /// Start of the current leg; the fishing game also uses it to send a missed fish back.
    /// </summary>
    public Vector3 m_pBeforePos;
    /// <summary>
    /// Length of the current leg, used to turn speed into a fraction of the leg.
    /// </summary>
    public float m_fDIc;

    public bool m_bReverse;
    public bool m_bFixingY;

    public SkeletonGraphic m_pSpine;
    public string m_sIdle;
    public string m_sAction;

    /// <summary>
    /// Starts true, so a new fish pauses for the delay before its first leg.
    /// </summary>
    public bool m_bStop = true;
    public bool m_bRotation = true;

    public void StopAni()       // 칸이 꽉차서 호출함
    {
        if (m_pSpine != null)
        {
            m_pSpine.AnimationState.ClearTrack(0);
        }

    }
    public void Action()
    {
        m_bRotation = false;

        if (m_pSpine != null)
        {
            m_pSpine.AnimationState.SetAnimation(0, m_sAction, true);
        }
    }
    public void Idle()
    {
        m_bRotation = true;

        if (m_pSpine != null)
        {
            m_pSpine.AnimationState.SetAnimation(0, m_sIdle, true);
        }
    }

    /// <summary>
    /// Pauses for fTime seconds, after which Update picks a fresh leg.
    /// </summary>
    public void StopObject(float fTime)
    {
        m_bStop = true;
        m_fDelayTIme = fTime;
        m_fCurTime = 0;
    }
    public void SetObject(Vector3 BottomLeft, Vector3 RIghtTop, float fSpeed = 300, float fDelayTIme = 3)
    {
        m_pLeftBottom = BottomLeft;
        m_pRightTop = RIghtTop;
        m_fMoveSpeed = fSpeed;
        m_fDelayTIme = fDelayTIme;

        SetPos();
    }
    public void SetPos()                // 랜덤 타겟의 위치 정함
    {
        m_pBeforePos = transform.localPosition;
        Vector3 pPos;
        if (!m_bFixingY)
        {
            pPos = new Vector3(UnityEngine.Random.Range(m_pLeftBottom.x, m_pRightTop.x),
            UnityEngine.Random.Range(m_pLeftBottom.y, m_pRightTop.y));
        }
        else
        {
            // With m_bFixingY the fish keeps its height and only swims sideways.
            pPos = new Vector3(UnityEngine.Random.Range(m_pLeftBottom.x, m_pRightTop.x),
          m_pBeforePos.y);
        }


        m_pTargetPos = pPos;
        m_fDIc = Vector3.Distance(m_pBeforePos, m_pTargetPos);

        if (!m_bRotation)       // 낚시중
            return;

        // 방향 회전
        bool isRight = true;

        // m_bReverse flips which horizontal direction counts as facing right.
        if (m_bReverse)
        {
            isRight = m_pTargetPos.x > m_pBeforePos.x;
        }
        else
        {
            isRight = m_pTargetPos.x < m_pBeforePos.x;
        }

        if (isRight)
        {
            transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(0, 180, 0);
        }        

    }

    void Update()
    {
        m_fCurTime += Time.deltaTime;
        if (m_bStop)
        {
            if (m_fCurTime >= m_fDelayTIme)
            {
                m_bStop = false;
                m_fCurTime = 0;
                SetPos();
            }
            return;
        }
        // Elapsed time times speed over distance is the fraction of the leg; e.g. speed 150 over
        // 300 units reaches 1 after 2 s. A zero-length leg gives an infinite fraction once time
        // has passed, and the clamp ends it at once.
        float fTime = m_fCurTime * (m_fMoveSpeed / m_fDIc) / 1;                 // 하나의 엔드값
        if (fTime > 1)
        {
            fTime = 1;
            m_bStop = true;
            m_fCurTime = 0;
            m_pBeforePos = m_pTargetPos;
        }

        Vector3 pPos = Vector3.Lerp(m_pBeforePos, m_pTargetPos, fTime);         // 위치주고 이동
        transform.localPosition = pPos;
    }
}
}
