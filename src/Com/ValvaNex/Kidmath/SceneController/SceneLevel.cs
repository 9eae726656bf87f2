/*
 * Backs the level screen: it reports the saved player_point total, remembers the last chosen
 * activity index in Intent, and opens ActivityPlay after building the activityID that scene loads
 * from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

using Com.ValvaNex.Kidmath.Messaging;
using UnityEngine.SceneManagement;

namespace Com.ValvaNex.Kidmath.SceneController
{
    public class SceneLevel : MonoBehaviour
    {
        public string GetPoint()
        {
            return PlayerPrefs.GetInt("player_point", 0).ToString();
        }
        public int GetActivityIndex()
        {
            return (int)Intent.GetValue("activity_index", 0);
            
        }
        public void PlayActivity(string level, int month, int index)
        {
            // Stored 0-based; GetActivityIndex returns 0 when nothing was stored.
            Intent.SetValue("activity_index", index);
            var activityIndex = index + 1;
            // Upper-cased level, two-digit month and two-digit 1-based index: level "a", month 3
            // and index 0 give "A03_01".
            string activityID = string.Format("{0}{1}_{2}", level.ToUpper(), month.ToString("D2"), activityIndex.ToString("D2"));
            Intent.SetValue("activityID", activityID);
            SceneManager.LoadScene("ActivityPlay");
        }
    }
}
