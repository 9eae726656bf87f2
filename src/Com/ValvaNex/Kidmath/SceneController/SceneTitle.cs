/*
 * Runs the title screen. On start it fetches an asset bundle whose More prefab lists other apps,
 * fills the more-apps buttons from it, and opens the matching store page when one is tapped. Unity
 * caches the bundle under a version number kept in PlayerPrefs. The back key raises a native
 * Android quit dialog. The loaded bundle is kept until OnDestroy unloads it.
 */
using System.Collections;
using UnityEngine;
using Com.ValvaNex.Kidmath.UI;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.SceneController
{
    public class SceneTitle : MonoBehaviour
    {
        /// <summary>
        /// Unity's cache keys each downloaded copy by this address together with a version hash.
        /// </summary>
        private const string URL = "https://more.example/more.unity3d";

        [SerializeField] private UI.UIMoreButtonGroup moreButtonGroup;

        public bool mYesPressed = false, mNoPressed = false;

        private AssetBundle bundle;
        private MoreInfo moreInfo;

        private IEnumerator Start()
        {
            MSUISystem.interactable = true;
            UISceneTransition.instance.TransitionOut();

            // Caching must be ready before IsVersionCached or LoadFromCacheOrDownload is used.
            while (!Caching.ready)
            {
                yield return null;
            }

            // Online, the stored version is raised by one, so the request asks for a version not
            // yet recorded. Offline, the stored version is reused only if it is cached; otherwise
            // the screen shows no app list. Example: a stored 3 requests version 4 online and
            // version 3 offline.
            int cachingVersion = PlayerPrefs.GetInt("more_info_caching_version", 0);

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (!Caching.IsVersionCached(URL, Hash128.Parse(cachingVersion.ToString())))
                {
                    // Leaving here also skips the onSelect subscription below, so the buttons get
                    // no store handler.
                    yield break;
                }
            }
            else
            {
                cachingVersion++;
            }

            using (WWW www = WWW.LoadFromCacheOrDownload(URL, Hash128.Parse(cachingVersion.ToString())))
            {
                yield return www;

                // A failed download lists no apps and keeps the stored version, so a later offline
                // launch still finds the last cached copy.
                if (www.assetBundle == null) yield break;

                PlayerPrefs.SetInt("more_info_caching_version", cachingVersion);

                // Kept in a field so OnDestroy can unload it together with its assets.
                bundle = www.assetBundle;
                var request = bundle.LoadAssetAsync<GameObject>("More.prefab");
                yield return request;

                var more = request.asset as GameObject;
                moreInfo = more.GetComponent<MoreInfo>();

                // Parallel arrays, so button i matches moreInfo.list[i], the entry IOpenStore
                // reads.
                Sprite[] icons = new Sprite[moreInfo.list.Length];
                string[] labels = new string[moreInfo.list.Length];
                for (int i = 0; i < moreInfo.list.Length; i++)
                {
                    icons[i] = moreInfo.list[i].icon;
                    labels[i] = moreInfo.list[i].label;
                }

                moreButtonGroup.SetButtons(icons, labels);
            }

            // Subscribed only after a successful load. The index is a position in moreInfo.list.
            moreButtonGroup.onSelect += index =>
            {
                StartCoroutine(IOpenStore(index));
            };
        }

        /// <summary>
        /// Blocks the screen for one second, then opens the store page for that entry. Android uses
        /// its store ID and iPhone uses its App Store ID; other platforms open nothing.
        /// </summary>
        private IEnumerator IOpenStore(int index)
        {
            UIBlock.instance.Show();
            yield return new WaitForSeconds(1);

            if (Application.platform == RuntimePlatform.Android)
                Application.OpenURL("market://details?id=" + moreInfo.list[index].googleID);
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                Application.OpenURL("itms-apps://itunes.apple.com/app/" + moreInfo.list[index].appleID);

            UIBlock.instance.Hide();
        }

        private void Update()
        {
            // The back key asks whether to quit the game.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                showDialog("종료하시겠습니까?", "예", "아니오");
            }
        }

        private void OnDestroy()
        {
            // Unload(true) also destroys the assets loaded from the bundle, including the More
            // prefab.
            if (bundle != null) bundle.Unload(true);
        }

        /// <summary>
        /// Builds a native Android AlertDialog through JNI, inside runOnUiThread because Android
        /// dialogs must be created on the UI thread. The dialog is cancelable, so the back key
        /// closes it with no action.
        /// </summary>
        public void showDialog(string mMessage, string yesLabel, string noLabel)
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject AlertDialog = new AndroidJavaObject("android/app/AlertDialog$Builder", activity);
                AlertDialog.Call<AndroidJavaObject>("setMessage", mMessage);
                AlertDialog.Call<AndroidJavaObject>("setCancelable", true);
                AlertDialog.Call<AndroidJavaObject>("setPositiveButton", yesLabel, new PositiveButtonListner(this));
                AlertDialog.Call<AndroidJavaObject>("setNegativeButton", noLabel, new NegativeButtonListner(this));

                AndroidJavaObject mAlert = AlertDialog.Call<AndroidJavaObject>("create"); //dialog object created.
                mAlert.Call("show");
            }));
        }

        /// <summary>
        /// Java click-listener proxy: the yes button quits the application.
        /// </summary>
        private class PositiveButtonListner : AndroidJavaProxy
        {
            private SceneTitle mDialog = null;

            public PositiveButtonListner(SceneTitle d) : base("android.content.DialogInterface$OnClickListener")
            {
                mDialog = d;
            }

            public void onClick(AndroidJavaObject obj, int value)
            {
                UnityEngine.Application.Quit();
            }
        }

        /// <summary>
        /// The no button's listener does nothing, so tapping it only closes the dialog.
        /// </summary>
        private class NegativeButtonListner : AndroidJavaProxy
        {
            private SceneTitle mDialog = null;

            public NegativeButtonListner(SceneTitle d) : base("android.content.DialogInterface$OnClickListener")
            {
                mDialog = d;
            }

            public void onClick(AndroidJavaObject obj, int value)
            {
            }
        }
    }
}
