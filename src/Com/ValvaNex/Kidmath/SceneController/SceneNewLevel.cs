/*
 * Drives the level and month picker screen: two level toggles, a month strip stepped by PrevMonth
 * and NextMonth, four week buttons and an activity popup that starts play. SelectLevel and
 * SelectMonth are the core pair. SelectLevel redraws the level art and the thumbnail labels, then
 * calls SelectMonth. SelectMonth reloads the week icons and sets monthEnabled, the flag the week
 * buttons and the popup check before they allow play. The selection lives in selectedLevel, the
 * per-level selectedMonth dictionary and selectedActivityIndex. IPlayActivity writes it into the
 * player record, then hands it to the next scene through Intent.
 */
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.Kidmath.Main;
using Com.ValvaNex.Kidmath.Messaging;
using Com.ValvaNex.Kidmath.UI;
using DG.Tweening;
using Com.ValvaNex.MSUI;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Toggle = UnityEngine.UI.Toggle;

namespace Com.ValvaNex.Kidmath.SceneController
{
    public class SceneNewLevel : MonoBehaviour
    {
        [SerializeField] private string nextScene;
        [SerializeField] private string prevScene;
        /// <summary>
        /// Indexed by (int)Category.Level, and Start wires only the first two entries.
        /// </summary>
        [SerializeField] private Toggle[] levelToggles;
        /// <summary>
        /// ILevelToggleAnim drives entries 0 and 1 by fixed index, so at least two entries are
        /// needed, one per level toggle.
        /// </summary>
        [SerializeField] private SkeletonAnimation[] levelToggleAnims;
        [SerializeField] private GameObject levelBBackground;
        [SerializeField] private Image levelColorImage;
        /// <summary>
        /// Indexed by (int)level, so there must be one sprite per level.
        /// </summary>
        [SerializeField] private Sprite[] levelColorSprites;
        /// <summary>
        /// Read at index month - 1 for the labels and at thumbnail index for the strip. It needs an
        /// entry for every thumbnail and for each month up to 12 that NextMonth can reach.
        /// </summary>
        [SerializeField] private string[] monthANames;
        [SerializeField] private string[] monthBNames;
        [SerializeField] private Text monthLabel;
        [SerializeField] private UIMonthThumbnailGroup monthThumbnailGroup;
        [SerializeField] private UIMonthThumbnail[] monthThumbnails;
        [SerializeField] private SkeletonAnimation[] monthButtonAnims;
        /// <summary>
        /// SelectMonth fills entries 0 to 3, one per week, so at least four are needed.
        /// </summary>
        [SerializeField] private UIActivityButton[] activityButtons;

        [SerializeField] private UIActivityPopup activityPopup;

        private Category.Level selectedLevel;
        /// <summary>
        /// Keeps a separate month for each level, so switching level returns to that level's last
        /// month. Start seeds both levels with 1 before any lookup.
        /// </summary>
        private Dictionary<Category.Level, int> selectedMonth = new Dictionary<Category.Level, int>();
        /// <summary>
        /// Zero-based week index. It is shown as week + 1 and used as the icon file suffix.
        /// </summary>
        private int selectedActivityIndex = 0;
        /// <summary>
        /// Set by SelectMonth only when the month's catalog entry is enabled. While it is false,
        /// the week buttons and the popup show a two-second toast instead of playing.
        /// </summary>
        private bool monthEnabled = false;
        /// <summary>
        /// Handles to the running touch animations, so a new tap can stop the previous coroutine
        /// before its 1.2 second reset.
        /// </summary>
        private Coroutine i_levelToggleAnim;
        private Coroutine i_monthButtonAnim;

        /// <summary>
        /// The one-frame yield lets the transition start before the listeners and the initial
        /// selection are set up.
        /// </summary>
        private IEnumerator Start()
        {
            MSUISystem.interactable = true;
            UISceneTransition.instance.TransitionOut();

            yield return null;

            for (int i = 0; i < 2; i++)
            {
                // Copied on each pass so each lambda captures its own index rather than the shared
                // loop variable.
                int index = i;
                // Seeding must come before any SelectLevel call, because SelectLevel reads
                // selectedMonth[level].
                selectedMonth[(Category.Level)index] = 1;
                // The handler runs on every change of this toggle, whether on or off, and selects
                // this toggle's level.
                levelToggles[i].onValueChanged.AddListener(isOn =>
                {
                    SelectLevel((Category.Level)index);
                    if (i_levelToggleAnim != null) StopCoroutine(i_levelToggleAnim);
                    i_levelToggleAnim = StartCoroutine(ILevelToggleAnim(index));
                });
            }

            for (int i = 0; i < activityButtons.Length; i++)
            {
                int index = i;
                var button = activityButtons[i];
                button.onTrigger = btn =>
                {
                    // Week buttons open the popup only for an enabled month. The chosen index is
                    // read back by the popup's onShowed handler.
                    if (monthEnabled)
                    {
                        selectedActivityIndex = index;
                        activityPopup.Show(false);
                    }
                    else
                    {
                        Debug.Log("준비 중");
                        UIToast.instance.Show("준비 중", 2f);
                    }
                };
            }

            // The popup callbacks are wired before the popup can be shown further down.
            SetActivityPopup();

            var player = DB.GetPlayer(App.selectedPlayerIndex);

            // An empty date marks a player who has never started an activity, so the screen opens
            // at level A, month 1.
            if (string.IsNullOrEmpty(player.date))
            {
                SelectLevel(Category.Level.A);
                SelectMonth(1);
            }
            else
            {
                // Enum.Parse throws if the stored level text is not a Category.Level name.
                selectedLevel = (Category.Level)Enum.Parse(typeof(Category.Level), player.progress.level);
                selectedMonth[selectedLevel] = player.progress.month;
                selectedActivityIndex = player.progress.activity;
                
                SelectLevel(selectedLevel);
                SelectMonth(selectedMonth[selectedLevel]);

                activityPopup.Show(true);
            }

            // If this toggle was off, the change fires its listener, which selects the level again
            // and plays its touch animation.
            levelToggles[(int)selectedLevel].isOn = true;
        }

        /// <summary>
        /// Clears both toggles and plays the one-shot touch animation on the tapped toggle. After
        /// 1.2 seconds it loops idle on both. Clearing first makes the touch assignment a change
        /// even when touch was the last name set.
        /// </summary>
        private IEnumerator ILevelToggleAnim(int index)
        {
            levelToggleAnims[0].AnimationName = string.Empty;
            levelToggleAnims[1].AnimationName = string.Empty;

            levelToggleAnims[index].loop = false;
            levelToggleAnims[index].AnimationName = "touch";
            yield return new WaitForSeconds(1.2f);
            levelToggleAnims[0].loop = true;
            levelToggleAnims[0].AnimationName = "idle";
            levelToggleAnims[1].loop = true;
            levelToggleAnims[1].AnimationName = "idle";
        }

        /// <summary>
        /// Runs the same sequence as ILevelToggleAnim for the month arrows: 0 is the previous-month
        /// button and 1 is the next-month button.
        /// </summary>
        private IEnumerator IMonthButtonAnim(int index)
        {
            monthButtonAnims[0].AnimationName = string.Empty;
            monthButtonAnims[1].AnimationName = string.Empty;

            monthButtonAnims[index].loop = false;
            monthButtonAnims[index].AnimationName = "touch";
            yield return new WaitForSeconds(1.2f);
            monthButtonAnims[0].loop = true;
            monthButtonAnims[0].AnimationName = "idle";
            monthButtonAnims[1].loop = true;
            monthButtonAnims[1].AnimationName = "idle";
        }

        /// <summary>
        /// Wires each popup callback once. Every handler reads the shared selection fields when it
        /// fires, so the popup and the main screen stay in step.
        /// </summary>
        private void SetActivityPopup()
        {
            activityPopup.onShowed = () =>
            {
                SetActivityPopupCategory(selectedLevel, selectedMonth[selectedLevel], selectedActivityIndex);
            };
            activityPopup.onHided = () =>
            {
                SelectLevel(selectedLevel);
                SelectMonth(selectedMonth[selectedLevel]);
            };
            // The lock toggle starts from App.activityLocked and writes each change back to it.
            activityPopup.lockToggle.isOn = App.activityLocked;
            activityPopup.lockToggle.onValueChanged.AddListener(isLock =>
            {
                App.activityLocked = isLock;
            });
            activityPopup.levelDropdown.onValueChanged = (index, value) =>
            {
                // Toggles whose value changes fire their own listeners here. The explicit
                // SelectLevel that follows is what leaves the dropdown's level selected.
                for (int i = 0; i < levelToggles.Length; i++) levelToggles[i].isOn = i == index;
                SelectLevel((Category.Level)index);
                SelectMonth(selectedMonth[selectedLevel]);
                SetActivityPopupCategory(selectedLevel, selectedMonth[selectedLevel], selectedActivityIndex);
            };
            // The dropdown index is zero-based and months are one-based, so index 2 selects month
            // 3.
            activityPopup.monthDropdown.onValueChanged = (index, value) =>
            {
                SelectLevel(selectedLevel);
                SelectMonth(index + 1);
                SetActivityPopupCategory(selectedLevel, selectedMonth[selectedLevel], selectedActivityIndex);
            };
            activityPopup.activityDropdown.onValueChanged = (index, value) =>
            {
                // Changing the week needs no level or month refresh, only a new popup fill.
                selectedActivityIndex = index;
                SetActivityPopupCategory(selectedLevel, selectedMonth[selectedLevel], selectedActivityIndex);
            };
            activityPopup.onSelectActivity = index =>
            {
                if (monthEnabled)
                {
                    // Only the basic button (index 0) can start play, and only when the chosen
                    // week has an enabled activity.
                    if (index == 0)
                    {
                        // An empty ID means the week has nothing playable yet. IPlayActivity looks
                        // the ID up again at play time.
                        var activityID = Data.Category.instance.GetActivityID(selectedLevel, selectedMonth[selectedLevel], selectedActivityIndex, true);
                        if (string.IsNullOrEmpty(activityID))
                        {
                            Debug.Log("준비 중");
                            UIToast.instance.Show("준비 중", 2f);
                        }
                        else StartCoroutine(IPlayActivity(selectedActivityIndex));
                    }
                    else
                    {
                        Debug.Log("준비 중");
                        UIToast.instance.Show("준비 중", 2f);
                    }
                }
                else
                {
                    Debug.Log("준비 중");
                    UIToast.instance.Show("준비 중", 2f);
                }
            };
        }

        /// <summary>
        /// Fills the popup from the selection fields. For an enabled month it loads the week icon
        /// from Resources, plus the activity goal and description. Otherwise it passes no icons and
        /// hides the info panel.
        /// </summary>
        private void SetActivityPopupCategory(Category.Level level, int month, int index)
        {
            var monthLabel = Category.instance.GetMonthLabel(selectedLevel, selectedMonth[selectedLevel]);

            if (monthEnabled)
            {
                // Example: level B, month 3 and week index 1 give ActivityIcon/B03_2. The month is
                // padded to two digits and the week is one-based.
                string thumbnailName = string.Format("ActivityIcon/{0}{1}_{2}", selectedLevel.ToString(), selectedMonth[selectedLevel].ToString("D2"), (selectedActivityIndex + 1));
                var thumbnail = Resources.Load<Sprite>(thumbnailName);

                Sprite activeIcon = null;

                activityPopup.SetCategory(selectedLevel, selectedMonth[selectedLevel], selectedActivityIndex, $"{selectedMonth[selectedLevel]}호 : {monthLabel}", thumbnail, activeIcon);

                var info = Category.instance.GetActivityInfo(selectedLevel, selectedMonth[selectedLevel], selectedActivityIndex);
                activityPopup.canShowActivityInfo = true;
                activityPopup.SetActivityInfo(info.goal, info.discription);
            }
            else
            {
                activityPopup.SetCategory(selectedLevel, selectedMonth[selectedLevel], selectedActivityIndex, $"{selectedMonth[selectedLevel]}호 : {monthLabel}", null, null);
                activityPopup.canShowActivityInfo = false;
                activityPopup.HideActivityInfo();
            }
        }

        /// <summary>
        /// Redraws the level art and relabels every thumbnail from that level's name list. It then
        /// reselects the month stored for the level, which also refreshes monthEnabled.
        /// </summary>
        private void SelectLevel(Category.Level level)
        {
            selectedLevel = level;

            levelBBackground.SetActive(level == Category.Level.B);
            levelColorImage.sprite = levelColorSprites[(int)level];

            for (int i = 0; i < monthThumbnails.Length; i++)
            {
                var thumbnail = monthThumbnails[i];
                // Thumbnail i shows month i + 1.
                int index = i + 1;

                string label;
                if (selectedLevel == Category.Level.A) label = monthANames[index - 1];
                else label = monthBNames[index - 1];

                thumbnail.SetLevel(level);
                thumbnail.SetLabel(index, label);
            }

            SelectMonth(selectedMonth[level]);
        }

        /// <summary>
        /// month is one-based (1 to 12 from the arrows). monthEnabled is reset first, so a disabled
        /// or missing month leaves it false.
        /// </summary>
        private void SelectMonth(int month)
        {
            monthEnabled = false;

            selectedMonth[selectedLevel] = month;

            // Four weeks per month. Each week button gets its week icon from the catalog entry, or
            // none when the month is disabled.
            for (int i = 0; i < 4; i++)
            {
                Sprite sprite;
                if (selectedLevel == Category.Level.A)
                {
                    try
                    {
                        if (Category.instance.levelAList[month - 1].enabled)
                        {
                            monthEnabled = true;
                            sprite = Category.instance.levelAList[month - 1].itemList[i].icon;
                        }
                        else sprite = null;
                    }
                    catch (IndexOutOfRangeException e)
                    {
                        // An out-of-range month or week is logged, and that week is drawn without
                        // an icon instead of stopping the refresh.
                        Debug.Log(e.Message);
                        sprite = null;
                    }
                }
                else
                {
                    try
                    {
                        if (Category.instance.levelBList[month - 1].enabled)
                        {
                            monthEnabled = true;
                            sprite = Category.instance.levelBList[month - 1].itemList[i].icon;
                        }
                        else sprite = null;
                    }
                    catch (IndexOutOfRangeException e)
                    {
                        Debug.Log(e.Message);
                        sprite = null;
                    }
                }
                activityButtons[i].SetLevel(selectedLevel);
                activityButtons[i].SetWeek(i + 1);
                activityButtons[i].SetIcon(sprite);
            }

            string label;
            if (selectedLevel == Category.Level.A) label = monthANames[month - 1];
            else label = monthBNames[month - 1];

            monthLabel.text = $"{month}호 : {label}";

            for (int i = 0; i < monthThumbnails.Length; i++)
            {
                var thumbnail = monthThumbnails[i];

                // Only the selected month's thumbnail is switched on.
                if (i == month - 1) thumbnail.On();
                else thumbnail.Off();
            }
            // Gives the strip a position from 0 to 1. With 12 thumbnails, month 1 gives 0, month 4
            // gives 3/11 (about 0.27) and month 12 gives 1.
            monthThumbnailGroup.SetPosition((float)(month - 1) / (monthThumbnails.Length - 1));
        }


        /// <summary>
        /// Saves the selection as the player's resume point before leaving. This is what Start and
        /// the save-slot screen read back later. It then fades out and passes the level, month and
        /// activity ID to the next scene.
        /// </summary>
        private IEnumerator IPlayActivity(int index)
        {
            Player player = DB.GetPlayer(App.selectedPlayerIndex);
            // A non-empty date is how Start and the save-slot screen tell that a player has played
            // before.
            player.date = System.DateTime.Now.ToShortDateString();
            player.progress.level = selectedLevel.ToString();
            player.progress.month = selectedMonth[selectedLevel];
            player.progress.activity = selectedActivityIndex;
            DB.SetPlayer(App.selectedPlayerIndex, player);

            // Input is blocked, and the scene loads only after the fade-in duration has elapsed,
            // so the switch happens behind the covered screen.
            MSUISystem.interactable = false;
            UISceneTransition.instance.TransitionIn();
            yield return new WaitForSeconds(UISceneTransition.instance.inDuration);

            var activityID = Category.instance.GetActivityID(selectedLevel, selectedMonth[selectedLevel], selectedActivityIndex, true);
            Intent.SetValue("activityLevel", selectedLevel);
            Intent.SetValue("activityMonth", selectedMonth[selectedLevel]);
            Intent.SetValue("activityID", activityID);

            SceneManager.instance.LoadScene(nextScene);
        }

        /// <summary>
        /// Public for button events. It keeps the month within 1 to 12 and does nothing at either
        /// end.
        /// </summary>
        public void PrevMonth()
        {
            int month = selectedMonth[selectedLevel];
            if (1 < month)
            {
                if (i_monthButtonAnim != null) StopCoroutine(i_monthButtonAnim);
                i_monthButtonAnim = StartCoroutine(IMonthButtonAnim(0));
                SelectMonth(month - 1);
            }
        }

        public void NextMonth()
        {
            int month = selectedMonth[selectedLevel];
            if (month < 12)
            {
                if (i_monthButtonAnim != null) StopCoroutine(i_monthButtonAnim);
                i_monthButtonAnim = StartCoroutine(IMonthButtonAnim(1));
                SelectMonth(month + 1);
            }
        }

        /// <summary>
        /// Uses the same blocked-input fade as IPlayActivity, but saves nothing before loading the
        /// previous scene.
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
