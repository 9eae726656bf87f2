/*
 * Serializable player record that DB converts to JSON with JsonUtility. The constructor creates
 * the progress object, so a newly built player starts with a non-null progress.
 */
using UnityEngine;

namespace Com.ValvaNex.Kidmath.Data
{
    [System.Serializable]
    public class Player
    {
        public int icon;
        public int point;
        public string date;

        [System.Serializable]
        public class Progress
        {
            public string level;
            public int month;
            public int activity;
        }

        public Progress progress;

        public Player()
        {
            this.progress = new Progress();
        }
    }
}
