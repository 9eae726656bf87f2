/*
 * Lets an object be pressed and dragged with the pointer, enlarging it and raising it by m_fGapY
 * while held, and reports begin, drag and end through delegates. Utillity.m_pDragObject works as a
 * shared lock: DragEvent sets it, and ending, disabling or destroying the holder clears it, so
 * other objects ignore input meanwhile. A press without movement ends in OnPointerUp; a real drag
 * ends in OnEndDrag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragObject : MonoBehaviour, IDragHandler, IPointerDownHandler, IEndDragHandler, IPointerUpHandler
{
	public delegate void EventDelegate( GameObject obj, Vector3 pPos );
	public EventDelegate pBeginDragEvent;
	public EventDelegate pDragEvent;
	public EventDelegate pEndDragEvent;
	/// <summary>
	/// Return position when no end handler is set; its z is also kept while dragging.
	/// </summary>
	public Vector3 m_pBeforePos;
	
	/// <summary>
	/// Scale restored at the end; while held it is multiplied by m_fDragScale, 1.5 by default.
	/// </summary>
	public Vector3 m_pBeforeScale = Vector3.one;
	public float m_fDragScale = 1.5f;
	public float m_fGapY = 1f;

	public bool m_bDrag;
	public bool m_bDraggable = true;
	public bool m_bClickable = true;
	public bool m_bEnable = true;

	
	void Start ()
	{
		Utillity.m_pDragObjectList.Add( this );	
	}

	void OnDestroy()
	{
		if( Utillity.m_pDragObject == this )
		{
			Utillity.m_pDragObject = null;
		}

		Utillity.m_pDragObjectList.Remove( this );
	}

	void OnDisable()
	{
		if( Utillity.m_pDragObject == this )
		{
			Utillity.m_pDragObject = null;
		}
	}

	Vector3 GetDragPos( Vector3 pPos )
	{
		Vector3 pResult = pPos;
		pResult.z = m_pBeforePos.z;
		// With the default gap, a pointer at world y 2 places the object at y 3.
		pResult.y += m_fGapY;

		return pResult;
	}

	void IDragHandler.OnDrag( PointerEventData eventData )
	{
		if( !m_bDraggable ) return;	
		if( !CheckOtherDragObject() ) return;
		if( !m_bEnable ) return;
		
		m_bDrag = true;
		DragEvent( eventData );
	}

	/// <summary>
	/// Passes when no object holds the lock or this one does.
	/// </summary>
	bool CheckOtherDragObject()
	{
		if( Utillity.m_pDragObject == null ) return true;
		if( Utillity.m_pDragObject == this ) return true;
		
		return false;
	}

	void IPointerDownHandler.OnPointerDown( PointerEventData eventData )
	{
		if( !m_bClickable ) return;
		if( !CheckOtherDragObject() ) return;

		if( !m_bEnable ) return;
		// 혹시나 서로 영역이 겹쳐저 있을 경우를 대비해서 
		// 아예 다른 인터렉션이 있는 경우엔 돌린다.
		if( Utillity.m_pDragObject == this ) return;
		
		// Marks a press that has not moved; OnDrag sets it true, which leaves ending to OnEndDrag
		// instead of OnPointerUp.
		m_bDrag = false;
		DragEvent( eventData );
	}

	void DragEvent( PointerEventData eventData )
	{
		Vector3 pPos = Camera.main.ScreenToWorldPoint( eventData.position );
		// Moving to last sibling draws it above its siblings.
		transform.SetAsLastSibling();
		transform.localScale = m_pBeforeScale * m_fDragScale;
		transform.position = GetDragPos( pPos );


		// The first call while the lock is free counts as begin; the lock is set afterwards, so
		// later calls count as drag.
		if( pBeginDragEvent != null && Utillity.m_pDragObject == null )
		{
			pBeginDragEvent( gameObject, pPos );
		}
		else if( pDragEvent != null && Utillity.m_pDragObject != null )
		{
			pDragEvent( gameObject, pPos );
		}
		
		Utillity.m_pDragObject = this;
	}

	public void OnEndDrag( PointerEventData eventData )
	{
		if( !m_bDraggable ) return;
		if( !CheckOtherDragObject() ) return;
		
		if( !m_bEnable ) return;
		
		EndDragEvent( eventData );
	}

	void EndDragEvent( PointerEventData eventData )
	{
		transform.localScale = m_pBeforeScale;
		Vector3 pPos = Camera.main.ScreenToWorldPoint( eventData.position );

		if( pEndDragEvent != null )
		{
			pEndDragEvent( gameObject, pPos );
		}
		else
		{
			transform.position = m_pBeforePos;
		}

		// Releasing the lock lets any DragObject take input again.
		Utillity.m_pDragObject = null;
	}

	void IPointerUpHandler.OnPointerUp( PointerEventData eventData )
	{
		if( !m_bClickable ) return;
		if( !CheckOtherDragObject() ) return;
		if( m_bDrag ) return;
		if( !m_bEnable ) return;

		EndDragEvent( eventData );
		//  m_bDrag가 false라 무조건 끝나게 된다. 애초에 드래그로 끝			
	}
}
