/*
 * Drives the title screen's login popup, password reset and start button around an Authentication
 * instance. Awake hooks onInited before Start calls Init, because Init invokes it straight away.
 * After init, WebGL builds accept only the fixed offline account and close the reset popup without
 * sending anything. Other platforms wire real login and reset and log in automatically if a user
 * record and a password were cached earlier. The logining flag is shared by login and reset so
 * only one request runs at a time, and each of their handlers clears it on every outcome.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

using Com.ValvaNex.Kidmath.Auth;
using Com.ValvaNex.Kidmath.UI;

namespace Com.ValvaNex.Kidmath.PopupController
{
    public class Login : MonoBehaviour
    {
        #region properties
        [SerializeField] Authentication auth;

        bool logining;

        [Header("UI")]
        [SerializeField] UILoginPopup loginPopup;
        [SerializeField] GameObject buttonGroup;
        [SerializeField] GameObject loginButton;
        [SerializeField] GameObject reloginButton;
        [SerializeField] GameObject startButton;
        [SerializeField] UIPasswordResetPopup passwordResetPopup;
        [SerializeField] UIConfirmPopup confirmPopup;
        [SerializeField] GameObject nonUserIcon;
        [SerializeField] Image userNameBackgroundImage;
        [SerializeField] Sprite userNameBackgroundImageSprite;
        [SerializeField] Text userNameText;
        #endregion

        #region built-in functions
        void Awake()
        {
            auth.onInited = OnAuthInited;
        }
        void Start()
        {
            auth.Init();
        }
        #endregion

        void OnAuthInited()
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                // On WebGL, any other credentials are ignored without a message.
                loginPopup.onConfirm = (email, password) => {
                    if (email == "master" && password == "000000") DoOfflineLogin();
                };

                passwordResetPopup.onConfirm = (email) => { passwordResetPopup.Hide(); };
            }
            else
            {
                SetLogin();
                SetPasswordReset();

                var userData = auth.FindUserData();
                var password = auth.FindPassword();
                // Auto-login needs both cached values and reuses the cached email.
                if (userData != null && !string.IsNullOrEmpty(password))
                    DoLogin(userData.email, password);
            }
        }

        void SetLogin()
        {
            // The fixed offline credentials bypass Firebase and go straight to the save-slot
            // scene.
            loginPopup.onConfirm = (email, password) =>
            {
                if (email == "master" && password == "000000") DoOfflineLogin();
                else DoLogin(email, password);
            };
        }
        /// <summary>
        /// The reachability check runs before the busy check, so an offline tap always shows its
        /// toast. The callbacks are reassigned on every attempt and replace those of the previous
        /// one.
        /// </summary>
        void DoLogin(string email, string password)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("인터넷 연결을 확인해주세요"); UIToast.instance.Show("인터넷 연결을 확인해주세요", 2f);
                return;
            }
            if (logining) return;
            Debug.Log("로그인 중"); UIToast.instance.Show("로그인 중", 2f);
            logining = true;

            // Inputs are trimmed before the empty check, so whitespace-only entries count as
            // empty.
            email = email.Trim();
            password = password.Trim();
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                logining = false;
                Debug.Log("계정을 입력해주세요"); UIToast.instance.Show("계정을 입력해주세요", 2f);
            }
            else
            {
                auth.onLoginFailed = () => {
                    logining = false;
                    Debug.Log("입력한 계정이 올바르지 않습니다"); UIToast.instance.Show("입력한 계정이 올바르지 않습니다", 2f);
                };
                auth.onLoginCompleted = userData => {
                    logining = false;
                    StartCoroutine(IDisplayUserName(userData.name));
                    loginPopup.Hide();
                    loginButton.SetActive(false);
                    reloginButton.SetActive(true);
                    startButton.SetActive(true);
                    startButton.transform.DOScale(1.1f, .5f).SetLoops(-1, LoopType.Yoyo);
                    //button hierarchy 재정렬
                    buttonGroup.SetActive(false);
                    buttonGroup.SetActive(true);
                    Debug.Log("로그인 완료"); UIToast.instance.Show("로그인 완료", 2f);
                };
                auth.Login(email, password);
            }
        }

        /// <summary>
        /// Destroys the persistent Authentication object so it does not carry over into the offline
        /// scenes. Its OnDestroy calls RemovePerson, which returns early unless entered is set.
        /// </summary>
        void DoOfflineLogin()
        {
            Destroy(auth.gameObject);
            SceneManager.LoadScene("SaveSlot");
        }

        void SetPasswordReset()
        {
            passwordResetPopup.onConfirm = email =>
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Debug.Log("인터넷 연결을 확인해주세요"); UIToast.instance.Show("인터넷 연결을 확인해주세요", 2f);
                    return;
                }

                // Shares logining with login, so a reset is refused while a login is pending, and
                // a login while a reset is pending.
                if (logining)
                {
                    Debug.Log("비밀번호변경 요청 중"); UIToast.instance.Show("비밀번호변경 요청 중", 2f);
                    return;
                }

                logining = true;
                email = email.Trim();
                if (string.IsNullOrEmpty(email))
                {
                    logining = false;
                    Debug.Log("이메일을 입력해주세요"); UIToast.instance.Show("이메일을 입력해주세요", 2f);
                }
                else
                {
                    auth.onPasswordResetFailed = () =>
                    {
                        logining = false;
                        Debug.Log("입력한 이메일이 올바르지 않습니다"); UIToast.instance.Show("입력한 이메일이 올바르지 않습니다", 2f);
                    };
                    auth.onPasswordResetCompleted = () =>
                    {
                        logining = false;
                        confirmPopup.SetInfo("비밀번호변경 요청 완료");
                        confirmPopup.Show();
                        // The reset popup closes only after the confirmation is acknowledged.
                        confirmPopup.onConfirm = () => { passwordResetPopup.Hide(); };
                    };
                    auth.ResetPassword(email);
                }
            };
        }

        /// <summary>
        /// Waits one frame after setting the text so the text's rect width reflects the new name
        /// before the background is sized. The background is then made 50 units wider than the
        /// text.
        /// </summary>
        System.Collections.IEnumerator IDisplayUserName(string name = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                userNameText.text = string.Empty;
                userNameBackgroundImage.gameObject.SetActive(false);
                nonUserIcon.SetActive(true);
            }
            else
            {
                nonUserIcon.SetActive(false);
                userNameText.text = name;

                yield return null;

                userNameBackgroundImage.gameObject.SetActive(true);
                userNameBackgroundImage.sprite = userNameBackgroundImageSprite;
                userNameBackgroundImage.rectTransform.sizeDelta
                    = new Vector2(userNameText.rectTransform.rect.width + 50f, userNameBackgroundImage.rectTransform.sizeDelta.y);
            }
        }
        public void ShowLoginPopup()
        {
            if (logining) { Debug.Log("로그인 중"); UIToast.instance.Show("로그인 중", 2f); } else loginPopup.Show();
        }
    }
}
