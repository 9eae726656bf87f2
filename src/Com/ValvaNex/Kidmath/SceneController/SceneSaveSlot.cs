/*
 * Lists saved players in pages of four slots, where player index = (page - 1) * 4 + slot position.
 * The user can pick a player to continue, change its icon, remove it or add a new one. SetPage
 * lays out a page, and SetSaveSlotButton fills one slot and rebinds its callbacks to that player
 * index. iconSlot carries the slot whose icon popup is open over to the popup's onSelect handler.
 * currentPage tracks the page shown. Choosing a slot stores its index in App.selectedPlayerIndex
 * and fades to the next scene.
 */
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.Kidmath.Main;
using Com.ValvaNex.Kidmath.UI;
using Com.ValvaNex.MSUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Com.ValvaNex.Kidmath.SceneController
{
    public class SceneSaveSlot : MonoBehaviour
    {
        [SerializeField] private string nextScene;
        [SerializeField] private string prevScene;
        [SerializeField] private GameObject saveSlotGroup;
        [SerializeField] private UISaveSlot[] saveSlots;
        [SerializeField] private MSButton addButton;
        [SerializeField] private GameObject pageTextBackground;
        [SerializeField] private Text pageText;
        [SerializeField] private MSButton pageBackButton, pageNextButton;
        [SerializeField] private UIIconPopup iconPopup;
        [SerializeField] private UIConfirmPopup removeConfirmPopup;

        private UISaveSlot iconSlot = null;
        private int currentPage = 1;

        private void Start()
        {
            MSUISystem.interactable = true;
            UISceneTransition.instance.TransitionOut();

            var icons = Resources.LoadAll<Sprite>("PlayerIcon");
            iconPopup.SetButtons(icons);
            // The popup index is saved as player.icon. SetSaveSlotButton later loads it as
            // PlayerIcon/icon_ followed by that number.
            iconPopup.onSelect = index =>
            {
                var icon = icons[index];
                iconSlot.SetIcon(icon);

                // Example: the third slot (position 2) on page 2 gives 2 + 4 = player 6.
                int iconSlotIndex = Array.IndexOf(saveSlots, iconSlot) + (currentPage - 1) * 4;
                var player = DB.GetPlayer(iconSlotIndex);
                player.icon = index;
                DB.SetPlayer(iconSlotIndex, player);
            };

            addButton.onTrigger = (btn, type) =>
            {
                AddPlayer();
                // maxPage is count / 4 + 1, so an exact multiple of four adds a last page holding
                // only the add button. For example, 4 players give 2 pages, and the second page is
                // empty.
                SetPage(currentPage, DB.GetPlayerCount() / 4 + 1);
            };

            pageBackButton.onTrigger = (btn, type) =>
            {
                SetPage(currentPage - 1, DB.GetPlayerCount() / 4 + 1);
            };
            pageNextButton.onTrigger = (btn, type) =>
            {
                SetPage(currentPage + 1, DB.GetPlayerCount() / 4 + 1);
            };

            // Guarantees at least one player before the first layout.
            if (DB.GetPlayerCount() == 0)
            {
                AddPlayer();
            }

            SetPage(currentPage, DB.GetPlayerCount() / 4 + 1);
        }

        /// <summary>
        /// Ignores page 0 and any page past maxPage, so the page arrows do nothing at either end.
        /// Pages before the last show four slots, and the last page shows count % 4. For example, 6
        /// players give page 2 two slots.
        /// </summary>
        private void SetPage(int currentPage, int maxPage)
        {
            if (currentPage == 0 || maxPage < currentPage) return;
            this.currentPage = currentPage;

            int slotCount = 0;
            if (currentPage == maxPage)
            {
                slotCount = DB.GetPlayerCount() % 4;
                if(currentPage < maxPage && slotCount == 0) slotCount = 4;
            }
            else
            {
                slotCount = 4;
            }

            for (int i = 0; i < 4; i++)
            {
                var slot = saveSlots[i];
                if (i < slotCount)
                {
                    int playerIndex = (currentPage - 1) * 4 + i;
                    SetSaveSlotButton(playerIndex, slot);
                }
                else
                {
                    slot.gameObject.SetActive(false);
                }
            }
            // With a single player in total, the first slot's remove button is turned off, so the
            // last save cannot be deleted.
            if (maxPage == 1 && slotCount == 1) saveSlots[0].SetRemoveActivate(false);
            else saveSlots[0].SetRemoveActivate(true);

            // The add button appears only when the page has a free slot.
            if (slotCount < 4)
            {
                addButton.gameObject.SetActive(true);
            }
            else
            {
                addButton.gameObject.SetActive(false);
            }

            // Page text and arrows are hidden when everything fits on one page.
            if (maxPage == 1)
            {
                pageTextBackground.SetActive(false);
                pageText.gameObject.SetActive(false);
                pageBackButton.gameObject.SetActive(false);
                pageNextButton.gameObject.SetActive(false);
            }
            else
            {
                pageTextBackground.SetActive(true);
                pageText.gameObject.SetActive(true);
                pageBackButton.gameObject.SetActive(true);
                pageNextButton.gameObject.SetActive(true);
                pageText.text = currentPage + " / " + maxPage;
            }
        }

        /// <summary>
        /// The callbacks capture index, so they act on the player who was shown when the page was
        /// laid out.
        /// </summary>
        private void SetSaveSlotButton(int index, UISaveSlot slot)
        {
            slot.gameObject.SetActive(true);
            // Puts the slot back at its array position among its siblings. It then disables and
            // re-enables the group, so the group's components run OnDisable and OnEnable again.
            slot.transform.SetSiblingIndex(Array.IndexOf(saveSlots, slot));
            saveSlotGroup.SetActive(false);
            saveSlotGroup.SetActive(true);

            var player = DB.GetPlayer(index);

            // An empty date means the player never started an activity, so the slot shows no date
            // and no progress text.
            if (string.IsNullOrEmpty(player.date))
            {
                slot.SetDate();
                slot.SetProgress(string.Empty);
            }
            else
            {
                // Parses the short date string that IPlayActivity writes. Both the write and this
                // parse use the current culture.
                slot.SetDate(Convert.ToDateTime(player.date));
                // The stored week is zero-based, so activity 0 is shown as week 1.
                slot.SetProgress($"레벨 {player.progress.level}  /  {player.progress.month} 호  /  {player.progress.activity + 1} 주차");
            }

            var icon = Resources.Load<Sprite>("PlayerIcon/icon_" + player.icon);
            slot.SetIcon(icon);

            slot.onSubmit = () =>
            {
                App.selectedPlayerIndex = index;
                StartCoroutine(IFinish());
            };

            slot.onIcon = () =>
            {
                iconSlot = slot;
                iconPopup.Show();

                int iconSlotIndex = Array.IndexOf(saveSlots, iconSlot) + (currentPage - 1) * 4;
                iconPopup.Select(DB.GetPlayer(iconSlotIndex).icon);
            };

            slot.onRemove = () =>
            {
                // Each remove tap replaces the confirm handler, so confirming removes the player
                // of the slot tapped last.
                removeConfirmPopup.onConfirm = () =>
                {
                    DB.RemovePlayer(index);

                    var currentPage = this.currentPage;
                    // Recomputes the page count after the removal and clamps the shown page to it.
                    var maxPage = DB.GetPlayerCount() / 4 + 1;
                    if (maxPage < currentPage) currentPage = maxPage;

                    SetPage(currentPage, maxPage);
                };
                removeConfirmPopup.SetInfo("이어가기 데이터를 삭제하시겠습니까?");
                removeConfirmPopup.Show();
            };
        }

        private void AddPlayer()
        {
            Player player = new Player();
            DB.AddPlayer(player);
        }

        /// <summary>
        /// Blocks input and waits for the fade-in to finish before loading the next scene.
        /// </summary>
        private IEnumerator IFinish()
        {
            MSUISystem.interactable = false;
            UISceneTransition.instance.TransitionIn();
            yield return new WaitForSeconds(UISceneTransition.instance.inDuration);

            SceneManager.instance.LoadScene(nextScene);
        }

        /// <summary>
        /// Uses the same fade as IFinish, but loads the previous scene.
        /// </summary>
        private IEnumerator IBack()
        {
            MSUISystem.interactable = false;
            UISceneTransition.instance.TransitionIn();
            yield return new WaitForSeconds(UISceneTransition.instance.inDuration);

            SceneManager.instance.LoadScene(prevScene);
        }

        public void Back() { StartCoroutine(IBack()); }
    }
}
