/*
 * Drives the save-slot scene through text commands to a host and checks that players are added,
 * paged, given icons, removed and chosen. Open and Tap wrap the host so that each tap gets scene
 * time before the next one. Passing one data string to a second host reopens the scene with what
 * the first host saved.
 */
using Com.ValvaNex.Kidmath.Data;
using Com.ValvaNex.Kidmath.Main;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveSlotTests
    {
        /// <summary>
        /// With no data a fresh start is used. Given data, the new host reuses it, which is how the
        /// first test reopens the scene and finds its earlier save.
        /// </summary>
        static Host Open(string data = null)
        {
            var host = data == null ? Play.Start("SaveSlot") : new Host(data, "SaveSlot");
            host.Run("wait 1");
            return host;
        }

        static void Tap(Host host, params string[] paths)
        {
            foreach (string path in paths)
            {
                host.Run("tap " + path);
                host.Run("wait 0.6");
            }
        }

        [Fact]
        public void PlayersAreAddedPagedGivenIconsRemovedAndChosen()
        {
            string data = Play.NewData();
            var host = Open(data);
            string first = host.Show("SaveSlotGroup");
            Assert.Contains("Slot0", first);
            Assert.DoesNotContain("Slot1", first);
            Assert.DoesNotContain("PageText", host.Show());

            // From one player, three adds fill page one with four slots and hide AddButton.
            // PageNext then reaches a page that holds only AddButton, and the fifth add lands
            // there as Slot0, which makes two pages.
            Tap(host, "AddButton", "AddButton", "AddButton", "PageNext", "AddButton");
            Tap(host, "PageBack");
            Assert.Contains("PageText @(640,70) \"1 / 2\"", host.Show());
            Tap(host, "PageNext");
            Assert.Contains("\"2 / 2\"", host.Show("PageText"));
            Assert.DoesNotContain("Slot1", host.Show("SaveSlotGroup"));
            Tap(host, "Slot0/Icon", "Button(3)");
            Assert.Contains("Icon @(495,470) [icon_3]", host.Show("Slot0"));
            // The fifth player has index 4, so its icon is saved under the key that ends in 4.
            Assert.Contains("\"icon\":3", PlayerPrefs.GetString("db_players_4"));

            host = Open(data);
            Tap(host, "PageNext");
            Assert.Contains("[icon_3]", host.Show("Slot0/Icon"));

            Tap(host, "PageBack", "Slot0/Remove");
            Assert.Contains("이어가기 데이터를 삭제하시겠습니까?", host.Show("ConfirmPopup"));
            Tap(host, "Confirm");
            Assert.EndsWith("scale 0", host.Show("ConfirmPopup"));
            // Removing the first player leaves four, and the rest shift down one index, so the
            // icon_3 player now sits in Slot3 of page one.
            Assert.Equal(4, DB.GetPlayerCount());
            Assert.Contains("[icon_3]", host.Show("Slot3/Icon"));

            host.Run("tap Slot3");
            host.Run("wait 1");
            Assert.Equal(3, App.selectedPlayerIndex);
            Assert.Equal("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheLastPlayerHasNoRemoveButtonWhileTwoHave()
        {
            var host = Open();
            // With one player the remove button is inactive, so Run returns an error string.
            Assert.Equal("error: no active object 'Slot0/Remove'", host.Run("tap Slot0/Remove"));
            Tap(host, "AddButton");
            Assert.Contains("Remove", host.Show("Slot0"));
            Assert.Contains("Remove", host.Show("Slot1"));
        }

        [Fact]
        public void AFullLastPageLeavesANextPageWithOnlyTheAddButton()
        {
            var host = Open();
            Tap(host, "AddButton", "AddButton", "AddButton");
            Assert.DoesNotContain("AddButton", host.Show("SaveSlotGroup"));
            Tap(host, "PageNext");
            Assert.Equal("SaveSlotGroup @(640,380)\n  AddButton @(640,380)", host.Show("SaveSlotGroup"));
            Assert.Contains("\"2 / 2\"", host.Show("PageText"));
        }
    }
}
