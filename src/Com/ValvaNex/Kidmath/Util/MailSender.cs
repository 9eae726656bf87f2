/*
 * Opens the device mail client through a mailto URL whose body starts with the app name and
 * version, OS string and device model. Separately, UtilSystemInfo reads the Android version out of
 * SystemInfo.operatingSystem, as a string or as integers.
 */
using UnityEngine;

namespace Com.ValvaNex.Kidmath.Util
{
    public class UtilMailling
    {
        // ======================
        // 메일 보내는 함수

        public static void SendMail( string subject, string appName, string address, string content )
        {
            // %0A encodes a line break inside the mailto body; subject and content are appended as
            // given.
            string body = appName + " 앱 : " + Application.version
                                   + "%0AOS Version : " + SystemInfo.operatingSystem
                                   + "%0A기기 : " + SystemInfo.deviceModel
                                   + "%0A%0A내용 : %0A" + content;
            string mailAdress = "mailto:" + address + "?subject=" + subject + "&body=" + body;

            Application.OpenURL( mailAdress );
        }


    }


    public class UtilSystemInfo : System.Object
    {
        /// <summary>
        /// 8.1.0 형태의 Andorid Device의 버젼을 string 으로 반환합니다.
        /// </summary>
        public static string GetAndroidOSVersionString()
        {
            string[] splitText = SystemInfo.operatingSystem.Split( ' ' );
            // Takes the third space-separated word, so the version must sit at that position; a
            // string with fewer than three words throws.
            return splitText[ 2 ];
        }
        /// <summary>
        /// 8.1.0 형태의 Andorid Device의 버젼을 int[] 리스트로 반환합니다.
        /// 예를들어, new int[] { 8, 1, 0 } 형태로 출력됩니다.
        /// </summary>
        public static int[] GetAndroidOSVersionIntArray()
        {
            string[] splitText = SystemInfo.operatingSystem.Split( ' ' );
            splitText = splitText[ 2 ].Split( '.' );

            int[] versions = new int[ splitText.Length ];
            for ( int i = 0; i < versions.Length; ++i )
            {
                // Each dot-separated part goes through int.Parse, so "8.1.0" yields {8, 1, 0} and
                // any non-numeric part throws.
                versions.SetValue( int.Parse( splitText[ i ] ), i );
            }
            return versions;
        }
    }

}
