/*
 * A static key-value store for passing values between scenes. A sender sets entries before loading
 * a scene, and the receiver reads them back and casts them from object. GetValue returns
 * defaultValue until the first SetValue creates the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.ValvaNex.Kidmath.Messaging
{
    public class Intent
    {
        private static Dictionary<string, object> data;

        public static object GetValue(string key, object defaultValue = null)
        {
            if (data != null)
                if (data.ContainsKey(key))
                    return data[key];

            return defaultValue;
        }

        public static void SetValue(string key, object value)
        {
            if (data == null)
                data = new Dictionary<string, object>();

            // Assigning through the indexer overwrites an existing key instead of throwing as Add
            // would.
            data[key] = value;
        }

        public static void ClearValues()
        {
            data.Clear();
        }

        public static bool ClearValue(string key)
        {
            return data.Remove(key);
        }
    }
}
