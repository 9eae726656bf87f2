using UnityEngine;

public class RotateObject : MonoBehaviour 
{
	public float m_fSpeed = 3;
	public bool bstop;
	public bool bLeft = true;

	void Update () 
	{
		// bLeft chooses the direction about z; m_fSpeed is in degrees a second.
		if (bLeft)
		{
			gameObject.transform.Rotate( 0, 0, Time.deltaTime * m_fSpeed );
		}
		else
		{
			gameObject.transform.Rotate( 0, 0, Time.deltaTime * -m_fSpeed);
		}
	}
}
