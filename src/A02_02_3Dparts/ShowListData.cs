/*
 * Pairs a number with a scene object; it holds data only.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Random = UnityEngine.Random;

namespace A02_02_3Dparts
{
    public class ShowListData
    {
        public int iShowNum;
        public GameObject objGameobject;
    }
}
