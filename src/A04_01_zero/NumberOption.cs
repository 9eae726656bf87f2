/*
 * Per-number marker settings as parallel lists of mode, prefab and spacing, read by one index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace A04_01_zero
{
    public class NumberOption : MonoBehaviour
    {
        public List<eNumberType> m_pNum;
        public List<GameObject> m_objTarget;
        public List<float> m_fGap;
    }
}
