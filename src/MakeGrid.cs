/*
 * Places this transform's children in a row or column spaced m_fOffSet apart, optionally wrapping
 * after m_iLineCount items or centring on the origin. In the editor Reposition runs whenever
 * inspector values change. At runtime it runs from Update when m_bUpdateReposition is set, and
 * only once when m_bOnes is also set.
 */
using System.Collections;
using UnityEngine;

public class MakeGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
		HorizontalReverse,
		VerticalReverse,
	}

	public Arrangement m_eArrangement;
	public float m_fOffSet;
	public bool m_bCenter;
	public bool m_bUpdateReposition;
	public bool m_bHideInactive = true;
	public int m_iLineCount;
	/// <summary>
	/// When set, Update disables the component after its first reposition.
	/// </summary>
	public bool m_bOnes = true;

	void Update ()
	{
		if( !m_bUpdateReposition ) return;

		if( m_bOnes )
		{
			// Disabling stops later Updates but the reposition below still runs this frame.
			enabled = false;
		}

		Reposition();
	}

	void OnValidate()
	{
		// 에디터 모드에서만 작동 
		if ( !UnityEngine.Application.isPlaying && enabled )
		{
			Reposition();
		}
	}	

	// ==========================================
	public void Reposition()
	{	
		// Child indices to place, in hierarchy order; with m_bHideInactive only active children
		// count, so hidden ones leave no gaps.
		int[] pChildList = null;
		
		// 활성화된 오브젝트만 그리드로 계산
		if( m_bHideInactive )
		{
			int iChildCount =0;
			ArrayList ps = new ArrayList();
			for( int i = 0; i < transform.childCount; ++i )
			{
				if( !transform.GetChild( i ).gameObject.activeSelf ) continue;
				iChildCount ++;
				ps.Add( i );
			}	
			
			pChildList = new int[ ps.Count ];
			for( int i = 0; i < ps.Count; ++i )
			{
				pChildList[ i ] = (int) ps[ i ];
			}	
		}
		else
		{
			pChildList = new int[ transform.childCount ];
			for( int i = 0; i < pChildList.Length; ++i )
			{
				pChildList[ i ] = i;
			}	
		}

		if( !m_bCenter )	// 정방향 
		{
			int iLine = 0; 
			for( int i = 0; i < pChildList.Length; ++i )
			{
				Transform pTrans = transform.GetChild( pChildList[ i ] );
				Vector3 pPos = Vector3.zero;

				// iLine is the slot within the current line and wraps to 0 after m_iLineCount
				// items.
				if( m_iLineCount > 0 && iLine >=  m_iLineCount )
				{
					iLine = 0;
				}

				if( m_eArrangement == Arrangement.Horizontal )
				{
					pPos.x = m_fOffSet * iLine;
				}
				else if( m_eArrangement == Arrangement.HorizontalReverse )
				{
					pPos.x = -m_fOffSet * iLine;
				}
				else if( m_eArrangement == Arrangement.Vertical )
				{
					pPos.y = -( m_fOffSet * iLine );
				}
				else if( m_eArrangement == Arrangement.VerticalReverse )
				{
					pPos.y = m_fOffSet * iLine;
				}

				if( m_iLineCount > 0 )
				{
					if(m_eArrangement == Arrangement.Horizontal || m_eArrangement == Arrangement.HorizontalReverse )
					{
						// Horizontal, offset 2, line count 3: the fifth placed item (i 4) gets
						// iLine 1, x 2 and y 2 * (4 / 3) = 2, so new rows go upward.
						pPos.y = m_fOffSet * ( i / m_iLineCount);
					}
					else
					{
						// For vertical layouts each new column sits further right.
						pPos.x = m_fOffSet * ( i / m_iLineCount);
					}
				}

				pTrans.localPosition = pPos;
				++iLine;
			}
		}
		else // 중앙 정렬 
		{
			// 주의 :: 시작 하는 0.5 자리 
			float fOffSetHalf = m_fOffSet * ( pChildList.Length - 1 ) * 0.5f;
			// Three children at offset 2 give a half span of 2, so positions are -2, 0 and 2;
			// centring ignores m_iLineCount.
			for( int i = 0; i < pChildList.Length; ++i )
			{
				Transform pTrans = transform.GetChild( pChildList[ i ] );
				Vector3 pPos = Vector3.zero;

				if( m_eArrangement == Arrangement.Horizontal )
				{
					pPos.x = -fOffSetHalf + m_fOffSet * i;
				}
				else if( m_eArrangement == Arrangement.HorizontalReverse )
				{
					pPos.x = fOffSetHalf - m_fOffSet * i;
				}
				else if( m_eArrangement == Arrangement.Vertical )
				{
					pPos.y =fOffSetHalf - m_fOffSet * i;
				}
				else if( m_eArrangement == Arrangement.VerticalReverse )
				{
					pPos.y = -fOffSetHalf + m_fOffSet * i;
				}

				pTrans.localPosition = pPos;
			}
		}
	}
}
