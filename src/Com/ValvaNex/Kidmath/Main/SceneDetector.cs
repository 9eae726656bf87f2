/*
 * A persistent object that reacts when the app goes to the background and comes back, once the
 * user has entered through Authentication. On pause it saves today's date. On resume it compares
 * the saved date with today; if the day has changed, it destroys the authentication object and
 * reloads the Splash scene.
 */
using UnityEngine;
using Com.ValvaNex.Kidmath.Main;
using Com.ValvaNex.Kidmath.Auth;
using System;

namespace Com.ValvaNex.Kidmath.Main
{
    public class SceneDetector : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void OnApplicationPause(bool pause)
        {
            if (Authentication.instance != null)
            {
                if (Authentication.instance.entered)
                {
                    // The time of day is dropped, so the comparison changes only at a date
                    // boundary. Pausing at 23:50 and resuming at 00:10 the next day gives
                    // connectDate < now.
                    DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    if (pause)
                    {
                        Debug.Log("App :: OnApplicationPause");

                        Authentication.instance.SaveConnectDate(now);
                    }
                    else
                    {
                        Debug.Log("App :: OnApplicationResume");

                        var connectDate = Authentication.instance.FindConnectDate();
                        if (connectDate < now)
                        {
                            Destroy(Authentication.instance.gameObject);

                            SceneManager.instance.LoadScene("Splash");
                        }
                    }
                }
            }
        }
    }
}
