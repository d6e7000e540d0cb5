/*
 * Drives the craft panel through NGUI clicks on child transforms and checks inventory, skill
 * points, money and which panel sections are shown. The first test crafts axes anywhere, unlocks
 * the wooden box with a skill point and shows that the box needs the workbench. The second covers
 * a running craft's progress bar, its cancel and a paid skip. Crafts take game time, so each
 * result is read only after TestGame.Run has passed the craft's duration.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using UI.GameUi.Craft;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class CraftPanelAndWorkbenchTests
    {
        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        /// <summary>
        /// The HUD's CraftButton is found by object name among all UIEventListeners; First throws
        /// if none exists. The panel returned is the one held by the game screen view.
        /// </summary>
        private static CraftPanel OpenCraftPanel(PlayerViewController player)
        {
            var craftButton = Object.FindObjectsOfType<UIEventListener>().First(listener => listener.name == "CraftButton");
            UICamera.Notify(craftButton.gameObject, "OnClick", null);
            return player.PlayerUiController.GameScreenView.CraftPanel;
        }

        private static void Click(Component panel, string path)
        {
            UICamera.Notify(panel.transform.Find(path).gameObject, "OnClick", null);
        }

        private static string Text(Component panel, string path)
        {
            return panel.transform.Find(path).GetComponent<UILabel>().text;
        }

        /// <summary>
        /// activeSelf reads only the child's own flag, not whether its parents are active.
        /// </summary>
        private static bool Shown(Component panel, string path)
        {
            return panel.transform.Find(path).gameObject.activeSelf;
        }

        [Fact]
        public void PanelCraftsAxesAndTheBoxOnlyAtTheWorkbench()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            var panel = OpenCraftPanel(player);
            Assert.True(panel.IsShowing);

            // Two axes are chosen by raising the amount once from 1 to 2.
            Click(panel, "ItemsList/stone_axe");
            Click(panel, "Settings/AmountUpButton");
            Assert.Equal("2", Text(panel, "Settings/Amount"));
            Click(panel, "Settings/StartCraftButton");
            // Wood falls from 10 to 6, 2 per axe, as soon as the craft starts, before any time
            // runs.
            Assert.Equal(6, inventory.GetAmountResourceByName("wood"));
            Assert.Equal(3, inventory.GetAmountResourceByName("stone"));
            Assert.True(Shown(panel, "Progress"));
            // One axe takes about 10 s (half fill at 5 s in the next test), so 20.1 s finishes
            // both, and the progress section hides.
            TestGame.Run(20.1f);
            Assert.Equal(2, inventory.GetAmountResourceByName("stone_axe"));
            Assert.False(Shown(panel, "Progress"));

            // The box is locked: its start button is hidden until it is unlocked.
            Click(panel, "ItemsList/wooden_box");
            Assert.True(Shown(panel, "ItemsList/wooden_box/Locked"));
            Assert.False(Shown(panel, "Settings/StartCraftButton"));
            Assert.Equal("1", Text(panel, "Settings/UnlockButton/Price"));
            Click(panel, "Settings/UnlockButton");
            // The unlock costs 1 skill point and leaves 1 free.
            Assert.Equal(1, player.GlobalPlayer.PlayerSkillsController.FreeSkillPoints);
            Assert.True(Shown(panel, "Settings/StartCraftButton"));
            Click(panel, "Settings/StartCraftButton");
            // Away from the workbench the start is refused through the State text, and no wood is
            // taken.
            Assert.Equal("ui-craft_need_workbench", Text(panel, "State"));
            Assert.Equal(6, inventory.GetAmountResourceByName("wood"));

            Click(panel, "CloseButton");
            // The player is moved to ground point (-30, 56), and after a second the HUD's
            // workbench marker shows.
            player.CachedTransform.position = TestGame.Ground(-30f, 56f);
            TestGame.Walk(1f);
            Assert.True(player.PlayerUiController.GameScreenView.CraftViewHud.WorkbenchMarker.activeSelf);

            panel = OpenCraftPanel(player);
            Assert.Equal(string.Empty, Text(panel, "State"));
            // At the workbench State is blank, and starting takes 5 wood (6 to 1). 10.1 s later
            // the box is in the inventory.
            Click(panel, "Settings/StartCraftButton");
            Assert.Equal(1, inventory.GetAmountResourceByName("wood"));
            TestGame.Run(10.1f);
            Assert.Equal(1, inventory.GetAmountResourceByName("wooden_box"));
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void RunningCraftShowsItsProgressAndIsCancelledOrSkippedForMoney()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            var panel = OpenCraftPanel(player);
            Click(panel, "ItemsList/stone_axe");
            Click(panel, "Settings/StartCraftButton");
            // 5 s into one axe the bar is about half full, and skipping costs 1.
            TestGame.Run(5f);
            Assert.InRange(panel.transform.Find("Progress/ProgressBar").GetComponent<UISprite>().fillAmount, 0.45f, 0.55f);
            Assert.Equal("1", Text(panel, "Progress/SkipButton/Price"));

            // Cancelling refunds the wood to 10 and returns to the settings view.
            Click(panel, "Progress/CancelButton");
            Assert.Equal(10, inventory.GetAmountResourceByName("wood"));
            Assert.True(Shown(panel, "Settings"));

            Click(panel, "Settings/StartCraftButton");
            // Without enough money the skip does nothing, and the progress view stays.
            Click(panel, "Progress/SkipButton");
            TestGame.Run(0.1f);
            Assert.True(Shown(panel, "Progress"));
            // Money is set through PlayerPrefs key GameMoney; with 5, the skip pays 1 and leaves
            // 4, and the axe is done at once.
            PlayerPrefs.SetInt("GameMoney", 5);
            Click(panel, "Progress/SkipButton");
            TestGame.Run(0.1f);
            Assert.Equal(1, inventory.GetAmountResourceByName("stone_axe"));
            Assert.Equal(4, game.DataManager.ShopManager.GameMoney.GetMoneyAmount());
            Assert.True(Shown(panel, "Settings"));
        }
    }
}
