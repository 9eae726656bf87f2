/*
 * Wraps Firebase sign-in and the Realtime Database in one persistent object. Init must run first:
 * it sets up the auth and database roots and fires onInited. Login then signs in, or in the editor
 * skips straight to LoadUserData for testUserUID, and caches the password and the users/<uid>
 * record in PlayerPrefs. Enter reads personnel/<uid> and decides whether this device may join by
 * comparing the registered devices with the account's personnel limit. AddPerson and RemovePerson
 * write or clear this device's entry, and the pause, resume, destroy and quit callbacks call them
 * once entered is set. Results come back through the public Action fields, invoked from the
 * Firebase task continuations.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

using Sirenix.OdinInspector;

using Firebase;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Auth;

namespace Com.ValvaNex.Kidmath.Auth
{
    public class Authentication : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last Authentication to wake is the one referenced;
        /// DontDestroyOnLoad keeps it alive across scenes.
        /// </summary>
        public static Authentication instance;

        /// <summary>
        /// PlayerPrefs keys for the cached user record, the password of the last successful login
        /// and the last connect date.
        /// </summary>
        const string KEY_USER_DATA = "Com.ValvaNex.Kidmath.Auth.Authentication.USER_DATA";
        const string KEY_PASSWORD = "Com.ValvaNex.Kidmath.Auth.Authentication.PASSWORD";
        const string KEY_CONNECT_DATE = "Com.ValvaNex.Kidmath.Auth.Authentication.CONNECT_DATE";

        #region delegate
        /// <summary>
        /// Callers assign these callbacks rather than adding to them, so each holds one handler.
        /// Each is null-checked before it is invoked, so an unassigned one is skipped.
        /// </summary>
        public Action onInited;
        public Action onLoginFailed;
        public Action<UserData> onLoginCompleted;
        public Action onPasswordResetFailed;
        public Action onPasswordResetCompleted;
        public Action onEnterFailed;
        public Action<bool> onEnterCompleted;
        #endregion

        #region variables
        /// <summary>
        /// LoadUserData fills this field. LoadPersonnelData, AddPerson and RemovePerson read
        /// personnel and email from it, so they need a completed login first.
        /// </summary>
        [HideInInspector] public UserData userData;
        /// <summary>
        /// Set only when LoadPersonnelData admits the device. It gates AddPerson and RemovePerson
        /// unless they are called with instant.
        /// </summary>
        [HideInInspector] public bool entered;

        private FirebaseAuth auth;
        DatabaseReference rootReference;

        /// <summary>
        /// In the editor this value is used as the uid everywhere instead of the signed-in user's
        /// id.
        /// </summary>
        [BoxGroup("TEST"), LabelText("UID"), SerializeField] string testUserUID;
        #endregion

        #region built-in functions
        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        #endregion

        /// <summary>
        /// Must run before any other member uses auth or rootReference. onInited is invoked
        /// synchronously at the end.
        /// </summary>
        public void Init()
        {
            auth = FirebaseAuth.DefaultInstance;

            // The database URL is set on every platform; the service-account settings below are
            // set only in the editor.
            FirebaseApp.DefaultInstance.SetEditorDatabaseUrl("https://app-database.example/");
            if (Application.isEditor)
            {
                FirebaseApp.DefaultInstance.SetEditorP12FileName("service-account-key.p12");
                FirebaseApp.DefaultInstance.SetEditorServiceAccountEmail("service-account@project.example");
                FirebaseApp.DefaultInstance.SetEditorP12Password("YOUR_P12_PASSWORD");
            }

            rootReference = FirebaseDatabase.DefaultInstance.RootReference;

            if (onInited != null)
                onInited();
        }

        /// <summary>
        /// Going to the background frees this device's slot and coming back takes it again. Both
        /// calls do nothing until entered is true.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                Debug.Log("Auth :: OnApplicationPause");
                RemovePerson();
            }
            else
            {
                Debug.Log("Auth :: OnApplicationResume");
                AddPerson();
            }
        }
        void OnDestroy()
        {
            Debug.Log("Auth :; OnDestroy");
            RemovePerson();
        }
        void OnApplicationQuit()
        {
            Debug.Log("Auth :; OnApplicationQuit");
            RemovePerson();
        }

        #region login
        /// <summary>
        /// In the editor no Firebase sign-in happens: a fixed password is cached and the test
        /// user's data is loaded. Elsewhere the password is cached only after sign-in succeeds, and
        /// LoadUserData then finishes the login.
        /// </summary>
        public void Login(string email, string password)
        {
            if (Application.isEditor)
            {
                SavePassword("000000");
                LoadUserData(); return;
            }

            
            auth.SignInWithEmailAndPasswordAsync(email, password).ContinueWith(task => {
                if (task.IsCanceled)
                {
                    if (onLoginFailed != null) onLoginFailed();

                    Debug.LogError("SignInWithEmailAndPasswordAsync was canceled.");
                    return;
                }
                if (task.IsFaulted)
                {
                    if (onLoginFailed != null) onLoginFailed();

                    Debug.LogError("SignInWithEmailAndPasswordAsync encountered an error: " + task.Exception);
                    return;
                }
                
                Firebase.Auth.FirebaseUser newUser = task.Result;
                Debug.LogFormat("User signed in successfully: {0} ({1})",
                    newUser.DisplayName, newUser.UserId);

                // Cached so the next start can log in again automatically, with the email from the
                // cached user record.
                SavePassword(password);
                LoadUserData();
            });
            
        }
        /// <summary>
        /// Reads users/&lt;uid&gt;. A successful read is parsed, cached as JSON and passed to
        /// onLoginCompleted. Errors, cancellation and an empty record all end in onLoginFailed.
        /// </summary>
        public void LoadUserData()
        {
            string uid;
            if (Application.isEditor) uid = testUserUID;
            else uid = auth.CurrentUser.UserId;
            DatabaseReference userDataReference = rootReference.Child("users").Child(uid);
            userDataReference.GetValueAsync().ContinueWith(task => {
                if (task.IsFaulted)
                {
                    Debug.Log("Auth :: LoadUserData() :: error");
                    if (onLoginFailed != null) onLoginFailed();
                }
                else if (task.IsCanceled)
                {
                    Debug.Log("Auth :: LoadUserData() :: cancel");
                    if (onLoginFailed != null) onLoginFailed();
                }
                else if (task.IsCompleted)
                {
                    Debug.Log("Auth :: LoadUserData() :: complete");
                    DataSnapshot snapshot = task.Result;
                    if (snapshot.Value == null)
                    {
                        //ID는 있으나 UserData가 없는 경우
                        if (onLoginFailed != null) onLoginFailed();
                    }
                    else
                    {
                        userData = new UserData(snapshot);
                        SaveUserData(userData);

                        if (onLoginCompleted != null) onLoginCompleted(userData);
                    }
                }
            });
        }
        #endregion

        #region password
        /// <summary>
        /// Returns an empty string when nothing was saved, which the login screen treats as no
        /// cached credentials.
        /// </summary>
        public string FindPassword()
        {
            return PlayerPrefs.GetString(KEY_PASSWORD, string.Empty);
        }
        public void SavePassword(string password)
        {
            PlayerPrefs.SetString(KEY_PASSWORD, password);
        }

        /// <summary>
        /// In the editor the reset is reported as completed without sending anything.
        /// </summary>
        public void ResetPassword(string email)
        {
            if (Application.isEditor)
            {
                if (onPasswordResetCompleted != null) onPasswordResetCompleted();
                return;
            }
            
            auth.SendPasswordResetEmailAsync(email).ContinueWith(authTask => {
                if (authTask.IsCanceled)
                {
                    if (onPasswordResetFailed != null) onPasswordResetFailed();

                    Debug.Log("Password reset was canceled.");
                }
                else if (authTask.IsFaulted)
                {
                    if (onPasswordResetFailed != null) onPasswordResetFailed();

                    Debug.Log("Password reset encountered an error.");
                    Debug.Log(authTask.Exception.ToString());
                }
                else if (authTask.IsCompleted)
                {
                    if (onPasswordResetCompleted != null) onPasswordResetCompleted();

                    Debug.Log("Password reset successful!");
                }
            });
        }
        #endregion

        #region userData
        /// <summary>
        /// Returns null when nothing was cached. Otherwise it rebuilds a UserData from the JSON
        /// written by SaveUserData.
        /// </summary>
        public UserData FindUserData()
        {
            string userDataRawString = PlayerPrefs.GetString(KEY_USER_DATA, string.Empty);
            if (string.IsNullOrEmpty(userDataRawString)) return null;

            var loadedUserData = (UserData)JsonUtility.FromJson(userDataRawString, typeof(UserData));
            return loadedUserData;
        }
        /// <summary>
        /// If serialization yields an empty string, the previously cached record is left as it is.
        /// </summary>
        public void SaveUserData(UserData userData)
        {
            var userDataSerializedData = JsonUtility.ToJson(userData);
            if (string.IsNullOrEmpty(userDataSerializedData)) return;

            PlayerPrefs.SetString(KEY_USER_DATA, userDataSerializedData);
        }
        #endregion

        #region PersonnelData
        /// <summary>
        /// Called after login. The outcome arrives through onEnterCompleted or onEnterFailed.
        /// </summary>
        public void Enter()
        {
            LoadPersonnelData();
        }
        /// <summary>
        /// Admits the device by comparing the number of children under
        /// personnel/&lt;uid&gt;/devices with userData.personnel. With a limit of 3: 2 devices
        /// without this one enters and adds it; 3 including this one enters without adding; 3
        /// without it, or 4 or more, is refused. No record at all enters and adds.
        /// </summary>
        public void LoadPersonnelData()
        {
            string uid;
            if (Application.isEditor) uid = testUserUID;
            else uid = auth.CurrentUser.UserId;
            DatabaseReference personnelDataReference = rootReference.Child("personnel").Child(uid);
            personnelDataReference.GetValueAsync().ContinueWith(task => {
                if (task.IsFaulted)
                {
                    Debug.Log("Auth :: LoadPersonnelData() :: error");
                    if (onEnterFailed != null) onEnterFailed();
                }
                else if (task.IsCanceled)
                {
                    Debug.Log("Auth :: LoadPersonnelData() :: cancel");
                    if (onEnterFailed != null) onEnterFailed();
                }
                else if (task.IsCompleted)
                {
                    Debug.Log("Auth :: LoadPersonnelData() :: complete");
                    bool enter = false;
                    bool addPerson = false;
                    // Devices are keyed by Unity's deviceUniqueIdentifier.
                    string duid = SystemInfo.deviceUniqueIdentifier;
                    DataSnapshot snapshot = task.Result;
                    if (snapshot.Value == null)
                    {
                        Debug.Log("Auth :: LoadPersonnelData() :: snapshot is null");
                        enter = true;
                        addPerson = true;
                    }
                    else
                    {
                        Debug.Log("Auth :: LoadPersonnelData() :: snapshot exist");
                        int personnel = (int)snapshot.Child("devices").ChildrenCount;
                        if (personnel < userData.personnel)
                        {
                            enter = true;
                            if (snapshot.Child("devices").HasChild(duid)) addPerson = false;
                            else addPerson = true;
                        }
                        else if (personnel == userData.personnel)
                        {
                            if (snapshot.Child("devices").HasChild(duid)) { enter = true; addPerson = false; }
                            else enter = false;
                        }
                        else if (userData.personnel < personnel) { enter = false; }
                    }
                    
                    if (enter)
                    {
                        entered = true;
                        if(addPerson) AddPerson(true);

                        if (onEnterCompleted != null) onEnterCompleted(true);
                    }
                    else
                    {
                        // A refused device that is still listed is removed with instant, because
                        // entered may still be false here.
                        if (snapshot.Child("devices").HasChild(duid)) RemovePerson(true);

                        if (onEnterCompleted != null) onEnterCompleted(false);
                    }
                }
            });
        }
        #endregion

        #region ConnectDate
        /// <summary>
        /// Returns default(DateTime) when nothing is stored. DateTime.ToString and
        /// Convert.ToDateTime both follow the current culture's date format.
        /// </summary>
        public DateTime FindConnectDate()
        {
            string connectDateRawString = PlayerPrefs.GetString(KEY_CONNECT_DATE, string.Empty);
            if (string.IsNullOrEmpty(connectDateRawString)) return default;

            var loadedConnectDate = Convert.ToDateTime(connectDateRawString);
            return loadedConnectDate;
        }
        public void SaveConnectDate(DateTime date)
        {
            var connectDateSerializedData = date.ToString();
            PlayerPrefs.SetString(KEY_CONNECT_DATE, connectDateSerializedData);
        }
        #endregion

        /// <summary>
        /// instant skips the entered check, as LoadPersonnelData needs. The method merges email and
        /// this device's entry, dated with today's short date string, into personnel/&lt;uid&gt;.
        /// The update task is not awaited or checked.
        /// </summary>
        public void AddPerson(bool instant = false)
        {
            if (!(instant || entered)) return;

            Debug.Log("Auth :: Add Person");
            string uid;
            if (Application.isEditor) uid = testUserUID;
            else uid = auth.CurrentUser.UserId;
            DatabaseReference personnelDataReference = rootReference.Child("personnel").Child(uid);
            personnelDataReference.UpdateChildrenAsync(PersonnelData.CreateData(userData.email, SystemInfo.deviceUniqueIdentifier));
        }
        /// <summary>
        /// Sends the same kind of update with a null device id, so the devices path gets no id
        /// appended and maps to null.
        /// </summary>
        public void RemovePerson(bool instant = false)
        {
            if (!(instant || entered)) return;

            Debug.Log("Auth :: Remove Person");
            string uid;
            if (Application.isEditor) uid = testUserUID;
            else uid = auth.CurrentUser.UserId;
            DatabaseReference personnelDataReference = rootReference.Child("personnel").Child(uid);
            personnelDataReference.UpdateChildrenAsync(PersonnelData.CreateData(userData.email, null));
        }
    }

    /// <summary>
    /// Snapshot of users/&lt;uid&gt;. The constructor dereferences the Value of the email, name,
    /// expiration and personnel children, so all four must be present. The expiration is moved one
    /// day later.
    /// </summary>
    public class UserData
    {
        public string email;
        public string name;

        public DateTime expiration;
        public int personnel;

        public UserData(DataSnapshot data)
        {
            email = data.Child("email").Value.ToString();
            name = data.Child("name").Value.ToString();

            expiration = Convert.ToDateTime(data.Child("expiration").Value).AddDays(1d);
            personnel = int.Parse(data.Child("personnel").Value.ToString());
        }
    }
    
    public class PersonnelData
    {
        public PersonnelData()
        {

        }

        /// <summary>
        /// Builds the multi-path update for personnel/&lt;uid&gt;: email, plus devices/&lt;duid&gt;
        /// set to today's short date string. With a null duid the path ends at devices/ and its
        /// value is null.
        /// </summary>
        public static Dictionary<string, object> CreateData(string email, string duid)
        {
            Dictionary<string, object> childUpdates = new Dictionary<string, object>();

            childUpdates["email"] = email;
            if (duid == null) childUpdates["/devices/" + duid] = null;
            else childUpdates["/devices/" + duid] = DateTime.Now.ToShortDateString();

            return childUpdates;
        }
    }
}
