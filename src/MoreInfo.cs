using System;
using UnityEngine;

/// <summary>
/// The list of other apps carried by the "more apps" asset bundle's More.prefab: one entry per
/// app, with its store ids.
/// </summary>
public class MoreInfo : MonoBehaviour
{
    [Serializable]
    public class Item
    {
        public Sprite icon;
        public string label;
        public string googleID;
        public string appleID;
    }

    public Item[] list;
}
