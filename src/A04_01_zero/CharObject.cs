/*
 * Defines the marker modes and the drag handle on the tracing character. Starting a drag pauses
 * its tween and turns on touch following in the activity; releasing it restarts the tween with an
 * end value of 1.3 and glides the character back.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// None hides passed markers, Show reveals them, and Draw trails them.
/// </summary>
public enum eNumberType
{
    None = 0,
    Show,
    Draw,
}

namespace A04_01_zero
{
    public class CharObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public List<eNumberType> m_pNum;
        public List<GameObject> Target;

        public A04_01_zero m_pA04_01_zero;


        #region Drag
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            GetComponent<DOTweenAnimation>().DOPause();
            transform.localScale = Vector3.one;
            m_pA04_01_zero.m_bDrag = true;
        }
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            transform.localScale = Vector3.one;
            GetComponent<DOTweenAnimation>().endValueFloat = 1.3f;
            GetComponent<DOTweenAnimation>().DORestart(false);



            m_pA04_01_zero.ResetDrag(true);

        }

        #endregion Drag
    }
}
