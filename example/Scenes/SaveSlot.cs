/*
 * Builds the save-slot screen in code: a camera, a SceneSaveSlot controller, a one-row grid of
 * four slots followed by the add button, paging controls, and a separate popup canvas holding an
 * icon chooser and a remove-confirm dialog. Buttons whose presses must reach a method get it
 * through Event, which switches the MSButton to its event effect and returns the UnityEvent inside
 * it, to which persistent listeners are then added. Everything else reaches the controller by name
 * through chained Set calls.
 */
using Com.ValvaNex.Kidmath.SceneController;
using Com.ValvaNex.Kidmath.UI;
using Com.ValvaNex.MSUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The save-slot scene: the player list that follows the title.</summary>
    public static class SaveSlotScene
    {
        [Scene("SaveSlot")]
        static void SaveSlot()
        {
            Build.Camera();
            Transform canvas = Build.Canvas().transform;
            var scene = Build.Object("SceneSaveSlot").Add<SceneSaveSlot>();
            // The back button's event calls the controller's Back method by name.
            Event(Button("BackButton", canvas, -560, 290, 100, 100)).AddPersistentListener(scene, "Back");

            // Four slots and the add button in one row; the add button takes the place of the next slot.
            var group = Build.UI("SaveSlotGroup", canvas, 0, 20, 1200, 400).Add<GridLayoutGroup>();
            // Cells are 260 wide with 30 between them, so four cells take 4 * 260 + 3 * 30 = 1130,
            // within the group's 1200 width, and the row is centred.
            group.cellSize = new Vector2(260, 400);
            group.spacing = new Vector2(30, 0);
            group.childAlignment = TextAnchor.MiddleCenter;
            group.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            group.constraintCount = 1;
            var slots = new UISaveSlot[4];
            for (int i = 0; i < 4; i++)
            {
                // The slot itself is its submit button; the icon, texts, placeholder and remove
                // button are children laid over it.
                MSButton submit = Button("Slot" + i, group.transform, 0, 0, 260, 400);
                Transform slot = submit.transform;
                MSButton icon = Button("Icon", slot, 0, 90, 160, 160);
                slots[i] = slot.gameObject.Add<UISaveSlot>()
                    .Set("placeHolder", Build.Image("PlaceHolder", slot, 0, -150, 200, 50).gameObject)
                    .Set("iconImage", icon.GetComponent<Image>())
                    .Set("iconButton", icon)
                    .Set("dateText", Build.Text("Date", slot, "", 0, -50))
                    .Set("progressText", Build.Text("Progress", slot, "", 0, -100, 250))
                    .Set("submitButton", submit)
                    .Set("removeButton", Button("Remove", slot, 105, 175, 50, 50));
            }
            // The add button is built last, so it follows the four slots in the grid order.
            MSButton add = Button("AddButton", group.transform, 0, 0, 260, 400);

            Transform popups = Build.Canvas("PopupCanvas", 10).transform;
            MSPopup iconBody = Popup("IconPopup", popups);
            var buttons = Build.UI("Buttons", iconBody.transform, 0, 0, 420, 280).Add<GridLayoutGroup>();
            buttons.cellSize = new Vector2(120, 120);
            buttons.spacing = new Vector2(20, 20);
            var selected = Build.Image("Selected", iconBody.transform, 0, 0, 130, 130);
            // The selection frame ignores raycasts so presses reach the icon button beneath it.
            selected.raycastTarget = false;
            var iconPopup = iconBody.gameObject.Add<UIIconPopup>()
                .Set("body", iconBody)
                .Set("buttonGroup", buttons.gameObject)
                .Set("button", Button("Button", buttons.transform, 0, 0, 120, 120))
                .Set("selectedStateImage", selected.gameObject);

            MSPopup confirmBody = Popup("ConfirmPopup", popups);
            var confirm = confirmBody.gameObject.Add<UIConfirmPopup>()
                .Set("body", confirmBody)
                .Set("infoText", Build.Text("Info", confirmBody.transform, "", 0, 50, 560, 100));
            // Confirm sits at x -120 and Cancel at 120; each press first calls OnConfirm or
            // OnCancel on the dialog, then hides the body with the argument false, in the order
            // the listeners were added.
            foreach (string answer in new[] { "Confirm", "Cancel" })
            {
                UnityEvent press = Event(Button(answer, confirmBody.transform, answer == "Confirm" ? -120 : 120, -100));
                press.AddPersistentListener(confirm, "On" + answer);
                press.AddPersistentListener(confirmBody, "Hide", false);
            }

            // Back leads to Title and a chosen slot leads to Level, matching the two scene names
            // the other builders use.
            scene.Set("nextScene", "Level")
                .Set("prevScene", "Title")
                .Set("saveSlotGroup", group.gameObject)
                .Set("saveSlots", slots)
                .Set("addButton", add)
                .Set("pageTextBackground", Build.Image("PageTextBackground", canvas, 0, -290, 200, 60).gameObject)
                .Set("pageText", Build.Text("PageText", canvas, "", 0, -290))
                .Set("pageBackButton", Button("PageBack", canvas, -170, -290, 80, 80))
                .Set("pageNextButton", Button("PageNext", canvas, 170, -290, 80, 80))
                .Set("iconPopup", iconPopup)
                .Set("removeConfirmPopup", confirm);
        }

        static MSButton Button(string name, Transform parent, float x, float y, float width = 160, float height = 80) =>
            Build.Image(name, parent, x, y, width, height).gameObject.Add<MSButton>();

        /// <summary>The button's event effect, to which the scene file wires its calls.</summary>
        static UnityEvent Event(MSButton button)
        {
            // The flag must be set before the event is read, so the button acts on its event
            // effect; the listener is reached through the eventValue member by name.
            button.Set("valueTypeFlag", MSComponent.ValueTypeFlag.EVENT);
            return (UnityEvent)button.Get("eventValue").Get("listener");
        }

        /// <summary>
        /// A popup over the whole screen that fades in and shrinks away (a popup shown at full scale
        /// is where UIIconPopup.Select finds its buttons), with a background that blocks what lies
        /// under it, and a panel.
        /// </summary>
        static MSPopup Popup(string name, Transform parent)
        {
            var popup = Build.UI(name, parent, 0, 0, Screen.width, Screen.height).Add<MSPopup>();
            // The background carries a CanvasGroup for the fade; the popup shows by fading and
            // hides by scaling, and hideValueTypeFlag is assigned on the MSPopup the chain
            // returns.
            popup.Set("background", Build.Image("Background", popup.transform, 0, 0, Screen.width, Screen.height).gameObject.Add<CanvasGroup>())
                .Set("canShow", true)
                .Set("showValueTypeFlag", MSComponent.ValueTypeFlag.FADE)
                .Set("canHide", true)
                .hideValueTypeFlag = MSComponent.ValueTypeFlag.SCALE;
            Build.Image("Panel", popup.transform, 0, 0, 640, 400);
            return popup;
        }
    }
}
