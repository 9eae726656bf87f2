/*
 * Tests the Level scene: month labels, week icons, the week popup with its difficulty buttons, and
 * the dropdown. Picking a week and tapping Basic saves the player's progress to DB, sets
 * activityID in Intent and plays the level music. The first test keeps one data folder so that a
 * second Host over it shows the saved week again. Weeks or months without content show a toast
 * instead of starting anything.
 */
using System;
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.Kidmath.Messaging;
using Com.ValvaNex.Kidmath.UI;
using Example;
using Xunit;

namespace Tests
{
    public class LevelTests
    {
        [Fact]
        public void PickingAWeekOpensItsPopupAndTheBasicButtonSavesProgressAndStartsTheChosenWeek()
        {
            // The folder is kept so that the second Host reads the progress saved by the first.
            string data = Play.NewData();
            var host = new Host(data, "Level");
            host.Run("wait 1");
            Assert.Contains("\"1호 : 수와 숫자\"", host.Show("MonthLabel"));
            Assert.Contains("Icon @(790,490) [A01_1]", host.Show("Week1"));
            Assert.Contains("Icon @(1090,490) [A01_2]", host.Show("Week2"));
            // Two taps move from the first month to the third.
            host.Run("tap NextMonth");
            host.Run("tap NextMonth");
            Assert.Contains("\"3호 : 분류하기\"", host.Show("MonthLabel"));

            host.Run("tap Week2");
            host.Run("wait 1");
            host.Run("tap InfoButton");
            string popup = host.Show("Body");
            Assert.Contains("Title @(640,660) \"3호 : 분류하기\"", popup);
            Assert.Contains("\"2주차\"", popup);
            Assert.Contains("모양에 따라 나눌 수 있다.\n\n[ 활동 ]\n같은 모양끼리 모아 봐요.", popup);
            // Difficult shows the coming-soon text and starts nothing.
            Assert.Contains("준비 중", host.Run("tap Difficult"));

            // Opens the dropdown and picks Item 2 before Basic saves progress.
            host.Run("tap WeekDropdown/Switch");
            host.Run("tap WeekDropdown/List/Item 2");
            host.Run("tap Basic");
            host.Run("wait 1");
            Player player = DB.GetPlayer(0);
            // Today's date, level "A", month 3 and activity 2 are checked together as one tuple.
            Assert.Equal((DateTime.Now.ToShortDateString(), "A", 3, 2), (player.date, player.progress.level, player.progress.month, player.progress.activity));
            Assert.Equal("A03_03", Intent.GetValue("activityID"));
            Assert.Contains("[sound] level_a_music", host.log);

            // Back another day: the popup opens again on the saved week.
            host = new Host(data, "Level");
            host.Run("wait 1");
            popup = host.Show("Body");
            Assert.Contains("Title @(640,660) \"3호 : 분류하기\"", popup);
            Assert.Contains("\"3주차\"", popup);
        }

        [Fact]
        public void AWeekWithNoActivityAndAnyWeekOfADisabledMonthShowComingSoon()
        {
            var host = Play.Start("Level");
            host.Run("wait 1");
            // Three taps reach the fourth month, whose weeks 3 and 4 show the wait icon.
            for (int i = 0; i < 3; i++) host.Run("tap NextMonth");
            Assert.Contains("Icon @(790,490) [A04_1]", host.Show("Week1"));
            Assert.Contains("Icon @(790,210) [wait]", host.Show("Week3"));
            Assert.Contains("Icon @(1090,210) [wait]", host.Show("Week4"));
            host.Run("tap Week2");
            host.Run("wait 1");
            Assert.Contains("준비 중", host.Run("tap Basic"));

            host.Run("tap Close");
            host.Run("wait 1");
            // In LevelB even Week1 shows the toast, and activityID stays unset.
            host.Run("tap LevelB");
            Assert.Contains("준비 중", host.Run("tap Week1"));
            host.Run("wait 1");
            Assert.Contains("Message @(640,60) \"준비 중\"", host.Show("Toast"));
            Assert.Null(Intent.GetValue("activityID"));
        }

        [Fact]
        public void ADropdownRebuiltWithNewItemsShowsOnlyTheNewRowsAndPicksFromThem()
        {
            var host = Play.Start("Level");
            host.Run("wait 1");
            host.Run("tap Week4");
            host.Run("wait 1");
            // SetItemList is called directly with two items while the fourth week is selected.
            host.Find("WeekDropdown").GetComponent<UIDropdown>().SetItemList(new[] { "x", "y" });
            host.Run("tap WeekDropdown/Switch");
            string list = host.Show("WeekDropdown/List");
            Assert.Contains("Item 1", list);
            Assert.DoesNotContain("Item 2", list);
            Assert.DoesNotContain("주차", list);

            // The fourth week was selected; a pick from the shorter list still opens its week.
            host.Run("tap WeekDropdown/List/Item 1");
            // The pick opens the week whose thumbnail is A01_2.
            Assert.Contains("Thumbnail @(310,300) [A01_2]", host.Show("Basic"));
        }
    }
}
