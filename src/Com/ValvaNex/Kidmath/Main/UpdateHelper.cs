/*
 * Reads the app version stored at app/version in Firebase Realtime Database and compares it part
 * by part with Application.version to decide whether this build is older. Init starts the read,
 * and the result arrives in a continuation. That continuation reports through onInitFailed or
 * onInitCompleted and sets inited, so callers either subscribe before calling Init or poll inited
 * and then read versionState. ContinueWith is given no scheduler, so the callbacks are not routed
 * to Unity's main thread by this code.
 */
using System;
using UnityEngine;
using Firebase.Database;
using Firebase.Unity.Editor;

namespace Com.ValvaNex.Kidmath.Main
{
    public class UpdateHelper : MonoBehaviour
    {
        public Action<string> onInitFailed;
        public Action onInitCompleted;

        /// <summary>
        /// Becomes true after a completed read, whether the value was usable, null or badly
        /// formatted. A faulted or cancelled read leaves it false.
        /// </summary>
        private bool _inited;
        public bool inited
        {
            get { return _inited; }
        }

        public enum VersionState { Newest, Old }
        /// <summary>
        /// Defaults to Newest, the enum's first value, and stays there when every compared part is
        /// equal.
        /// </summary>
        private VersionState _versionState;
        public VersionState versionState
        {
            get { return _versionState; }
        }

        private DatabaseReference rootReference;

        public void Init()
        {
            // The database URL and root reference are set up on the first call only; later calls
            // reuse the stored root reference.
            if (rootReference == null)
            {
                FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance, "https://database.example/");
                rootReference = FirebaseDatabase.DefaultInstance.RootReference;
            }

            DatabaseReference reference = rootReference.Child("app").Child("version");
            reference.GetValueAsync().ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Debug.Log("Update Helper :: Init() :: IsFaulted");

                    if (onInitFailed != null)
                        onInitFailed("IsFaulted");
                }
                else if (task.IsCanceled)
                {
                    Debug.Log("Update Helper :: Init() :: IsCanceled");

                    if (onInitFailed != null)
                        onInitFailed("IsCanceled");
                }
                else if (task.IsCompleted)
                {
                    Debug.Log("Update Helper :: Init() :: IsCompleted");

                    DataSnapshot snapshot = task.Result;
                    if (snapshot.Value == null)
                    {
                        if (onInitFailed != null)
                            onInitFailed("null");
                    }
                    else
                    {
                        // For example, current 1.2.3 against remote 1.3 compares 1 with 1, then 2
                        // with 3, and marks the build Old. Current 1.2 against remote 1.2.5
                        // compares only two parts, so the extra remote part is ignored and the
                        // state stays Newest.
                        string[] currentVersion = Application.version.Split('.');
                        string[] newestVersion = snapshot.Value.ToString().Split('.');

                        // Loops over the current version's part count; a part the remote version
                        // lacks counts as 0, and a non-numeric part fails the check.
                        for (int i = 0; i < currentVersion.Length; i++)
                        {
                            int a, b = 0;
                            if (!int.TryParse(currentVersion[i], out a) || (i < newestVersion.Length && !int.TryParse(newestVersion[i], out b)))
                            {
                                if (onInitFailed != null)
                                    onInitFailed("format");
                                // The format path returns before onInitCompleted runs, but it
                                // still marks inited.
                                _inited = true;
                                return;
                            }

                            // The first differing part decides the result: Old if the remote part
                            // is larger, Newest if the local part is larger.
                            if (a < b)
                            {
                                _versionState = VersionState.Old;
                                break;
                            }
                            else if (a > b)
                            {
                                _versionState = VersionState.Newest;
                                break;
                            }
                        }

                        // Reached for both Old and Newest; callers read versionState to tell them
                        // apart.
                        if (onInitCompleted != null)
                            onInitCompleted();
                    }

                    _inited = true;
                }
            });
        }
    }
}
