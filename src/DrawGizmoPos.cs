using UnityEngine;

/// <summary>
/// Stores a draw toggle and the bottom-left and top-right corners of a box.
/// </summary>
public class DrawGizmoPos : MonoBehaviour
{
	public bool m_bDraw = true;
	public Vector3 m_pLeftBottom;
	public Vector3 m_pRightTop;
}
