/*
 * Builds the title scene in code: a user icon and name, a login button group, a one-row list of
 * "more apps" buttons, and a second canvas holding the login, password-reset and confirm popups
 * plus a toast. Login is at the centre. The title buttons' events call it, and it receives
 * references to the other parts last, once all of them exist. The file also builds the UIBlock
 * prefab. Its helpers make the MSButton, MSPopup and InputField parts that the scene uses more
 * than once.
 */
using Com.ValvaNex.Kidmath.Auth;
using Com.ValvaNex.Kidmath.PopupController;
using Com.ValvaNex.Kidmath.SceneController;
using Com.ValvaNex.Kidmath.UI;
using Com.ValvaNex.MSUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The title: the login with its popups and toast, and the "more apps" list; the input blocker's prefab.</summary>
    public static class TitleScene
    {
        [Scene("Title")]
        static void Title()
        {
            Build.Camera();
            var auth = Build.Object("Authentication").Add<Authentication>();
            Transform canvas = Build.Canvas().transform;
            var nonUserIcon = Build.Image("NonUserIcon", canvas, -560, 300, 60, 60, "icon_nonuser");
            var userNameBackground = Build.Image("UserNameBackground", canvas, -420, 300, 200, 60);
            userNameBackground.gameObject.SetActive(false);
            var userName = Build.Text("UserName", canvas, "", -420, 300);

            // Login is created before its buttons because Press wires their events to it; its
            // fields are filled only at the end.
            var login = Build.Object("Login").Add<Login>();
            var buttonGroup = Build.UI("ButtonGroup", canvas, 0, -250, 600, 100);
            var loginButton = Press("LoginButton", buttonGroup.transform, login, "ShowLoginPopup");
            // Relogin sits at x -200 and start at 200, either side of login at 0; login and
            // relogin both call ShowLoginPopup.
            var reloginButton = Press("ReloginButton", buttonGroup.transform, login, "ShowLoginPopup", -200);
            var startButton = Build.Image("StartButton", buttonGroup.transform, 200, 0, 160, 80);
            // Relogin, start and the user-name background begin hidden, so only the login button
            // shows in the group.
            reloginButton.SetActive(false);
            startButton.gameObject.SetActive(false);

            // With one fixed row of 120-wide cells and 20 spacing, a 1000-wide row fits seven
            // buttons (7×120 + 6×20 = 960); an eighth (1100) runs past its width.
            var group = Build.UI("MoreButtonGroup", canvas, 0, -120, 1000, 140).Add<GridLayoutGroup>();
            group.cellSize = new Vector2(120, 140);
            group.spacing = new Vector2(20, 0);
            group.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            group.constraintCount = 1;
            group.childAlignment = TextAnchor.MiddleCenter;
            var moreButton = Build.Image("MoreButton", group.transform, 0, 0, 120, 140).gameObject.Add<UIMoreButton>();
            // The button calls OnSelected on the UIMoreButton on the same object.
            moreButton.gameObject.Add<Button>().onClick.AddPersistentListener(moreButton, "OnSelected");
            moreButton.Set("icon", Build.Image("Icon", moreButton.transform, 0, 20, 100, 100))
                .Set("label", Build.Text("Label", moreButton.transform, "", 0, -55, 120, 30));
            // The one built button is handed to UIMoreButtonGroup as buttonOrigin.
            var more = group.gameObject.Add<UIMoreButtonGroup>().Set("buttonOrigin", moreButton);
            Build.Object("SceneTitle").Add<SceneTitle>().Set("moreButtonGroup", more);

            // All three popups and the toast live under this second canvas, apart from the title
            // canvas.
            Transform popups = Build.Canvas("PopupCanvas", 10).transform;
            // All three bodies exist before any popup component is added, because the login
            // popup's ResetPassword button needs resetBody.
            MSPopup loginBody = Popup("LoginPopup", popups), resetBody = Popup("PasswordResetPopup", popups), confirmBody = Popup("ConfirmPopup", popups);
            var loginPopup = loginBody.gameObject.Add<UILoginPopup>().Set("body", loginBody)
                .Set("emailInputField", Field("Email", loginBody.transform, 60))
                .Set("passwordInputField", Field("Password", loginBody.transform, -20));
            Build.Button("Confirm", loginBody.transform, loginPopup, "OnConfirm", 0, -110);
            // The button's own target and method are left null; the listener added afterwards
            // calls Show on the reset popup's MSPopup body with the argument false.
            Build.Button("ResetPassword", loginBody.transform, null, null, 0, -190).onClick.AddPersistentListener(resetBody, "Show", false);
            Build.Button("Close", loginBody.transform, loginPopup, "Hide", 260, 190, 60, 60);
            var resetPopup = resetBody.gameObject.Add<UIPasswordResetPopup>().Set("body", resetBody)
                .Set("emailInputField", Field("Email", resetBody.transform, 20));
            Build.Button("Confirm", resetBody.transform, resetPopup, "OnConfirm", 0, -110);
            Build.Button("Close", resetBody.transform, resetPopup, "Hide", 260, 190, 60, 60);
            var confirmPopup = confirmBody.gameObject.Add<UIConfirmPopup>().Set("body", confirmBody)
                .Set("infoText", Build.Text("Info", confirmBody.transform, "", 0, 40, 400));
            Build.Button("Confirm", confirmBody.transform, confirmPopup, "OnConfirm", 0, -110);

            // The toast's text is 40 narrower and 20 shorter than its image, and UIToast gets only
            // the text.
            var toast = Build.Image("Toast", popups, 0, -500, 400, 80);
            var toastText = Build.Text("Message", toast.transform, "", 0, 0, 360, 60);
            toast.gameObject.Add<UIToast>().Set("messageText", toastText);

            // Login gets every reference here; startButton and nonUserIcon go in as GameObjects,
            // and the user-name background goes in as the built image with its sprite given
            // separately.
            login.Set("auth", auth).Set("loginPopup", loginPopup).Set("buttonGroup", buttonGroup)
                .Set("loginButton", loginButton).Set("reloginButton", reloginButton).Set("startButton", startButton.gameObject)
                .Set("passwordResetPopup", resetPopup).Set("confirmPopup", confirmPopup).Set("nonUserIcon", nonUserIcon.gameObject)
                .Set("userNameBackgroundImage", userNameBackground).Set("userNameBackgroundImageSprite", Build.Sprite("username_background"))
                .Set("userNameText", userName);
        }

        /// <summary>The input blocker: its canvas origin (a second prefab) is a full-screen image over everything.</summary>
        [Prefab("UI/UIBlock")]
        static UIBlock Block()
        {
            Canvas canvas = Build.Canvas("Canvas", 1000);
            // Color.clear makes the image invisible while it still spans the screen size read when
            // the prefab is built.
            Build.Image("Block", canvas.transform, 0, 0, Screen.width, Screen.height).color = Color.clear;
            // The UIBlock reaches the canvas only through _canvasOrigin.
            return Build.Object("UIBlock").Add<UIBlock>().Set("_canvasOrigin", canvas.gameObject);
        }

        /// <summary>A title button (MSButton) whose press calls a public method of target, wired as the scene wires it.</summary>
        static GameObject Press(string name, Transform parent, Object target, string method, float x = 0)
        {
            var button = Build.Image(name, parent, x, 0, 160, 80).gameObject.Add<MSButton>().Set("valueTypeFlag", MSComponent.ValueTypeFlag.EVENT);
            ((UnityEvent)button.Get("eventValue").Get("listener")).AddPersistentListener(target, method);
            return button.gameObject;
        }

        /// <summary>A popup (MSPopup) that shows at once and hides by shrinking.</summary>
        static MSPopup Popup(string name, Transform parent) =>
            Build.Image(name, parent, 0, 0, 600, 450).gameObject.Add<MSPopup>().Set("canShow", true).Set("canHide", true)
                .Set("hideValueTypeFlag", MSComponent.ValueTypeFlag.SCALE);

        /// <summary>
        /// Makes an InputField on an image, with a child Text as its textComponent that is 20
        /// narrower and 10 lower than the field.
        /// </summary>
        static InputField Field(string name, Transform parent, float y)
        {
            var field = Build.Image(name, parent, 0, y, 400, 60).gameObject.Add<InputField>();
            field.textComponent = Build.Text("Text", field.transform, "", 0, 0, 380, 50);
            return field;
        }
    }
}
