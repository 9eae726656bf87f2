using UnityEngine;

/// <summary>
/// While enabled, carries its object from StartPos to DestPos (local positions) along a parabola
/// that rises fHeight above the straight line, in fTotalTime seconds. PreCalculate works out the
/// flight for the two points; Reset puts the object back at the start of it.
/// </summary>
public class Parabola : MonoBehaviour
{
    public Vector3 StartPos;
    public Vector3 DestPos;
    public float fTotalTime = 1f;
    public float fHeight = 200f;

    private float fTime;
    private Vector3 vVelocity;
    private float fGravity;

    /// <summary>
    /// The gravity that gives the arc its height, and the start velocity that lands it on DestPos
    /// at fTotalTime.
    /// </summary>
    public void PreCalculate()
    {
        fGravity = 8f * fHeight / (fTotalTime * fTotalTime);
        vVelocity = (DestPos - StartPos) / fTotalTime + Vector3.up * (fGravity * fTotalTime * 0.5f);
    }

    public void Reset()
    {
        fTime = 0;
        transform.localPosition = StartPos;
    }

    private void Update()
    {
        if (fTime >= fTotalTime)
            return;

        fTime = Mathf.Min(fTime + Time.deltaTime, fTotalTime);
        transform.localPosition = StartPos + vVelocity * fTime + Vector3.down * (0.5f * fGravity * fTime * fTime);
    }
}
