/*
 * Adds a GameObject extension that fetches its RectTransform through GetComponent.
 */
using UnityEngine;

public static class RectTransform4U
{
    public static RectTransform GetRectTransform(this GameObject target)
    {
        return target.GetComponent<RectTransform>();
    }
}
