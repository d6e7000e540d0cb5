/*
 * Exercises the player's saved state and live systems on a started game: the new-game data, saving
 * and reloading, saving on quit and pause, converting a legacy save, stat decay and damage, energy
 * regained over time away, crafting, and the day clock. A reload is TestGame.Start with keepData,
 * which reuses the previous start's data folder. Whatever TestGame.Save, quitting or pausing wrote
 * is therefore what the next game finds. The Player helper returns the global-map player model,
 * while the scene view comes from LevelManager.
 */
using System;
using System.Linq;
using Controllers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World;
using Models.CraftModels;
using Models.FactoryManager;
using Models.Interactive;
using Tools.WorkWithFiles;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveAndPlayerTests
    {
        private static Controllers.Map.GlobalPlayerController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.GlobalWorldController.PlayerController;
        }

        [Fact]
        public void NewGameStartsFromTheNewGameData()
        {
            var player = Player(TestGame.Start());

            Assert.Equal("Island", player.CurrentPlaceOnGlobalMap.PlaceData.SceneName);
            Assert.Equal(10, player.InventoryController.PlayerInventory.GetAmountResourceByName("wood"));
            Assert.Equal(2, player.PlayerSkillsController.FreeSkillPoints);
            Assert.Equal(100f, player.PlayerStatsController.LiveStats.Health.CurrentValue);
        }

        [Fact]
        public void SavedGameIsRestoredOnTheNextStartAndWipedByClear()
        {
            var game = TestGame.Start();
            var player = Player(game);
            game.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.position = TestGame.Ground(12f, -7f);
            // The start data takes a fifth off each hit, so these 25 damage cost 20 health and
            // leave the 80 asserted after reload.
            player.PlayerStatsController.MakeDamage(25f);
            player.InventoryController.PlayerInventory.AddItem("ticket", 3);
            // The craft uses the selected default and takes 2 of the start's 10 wood, which is why
            // 8 wood are expected after reload.
            player.CraftController.StartNewCraft();
            // Four seconds of frames put the craft about 0.4 of the way through, and the reload
            // has to keep that progress rather than restart it.
            TestGame.Run(4f);
            float cycleTime = GameTimeController.Instance.GetCurrentCycleTime();
            TestGame.Save(game);

            game = TestGame.Start(keepData: true);
            player = Player(game);
            Assert.Equal(TestGame.Ground(12f, -7f), player.LocalPosition);
            Assert.Equal(80f, player.PlayerStatsController.LiveStats.Health.CurrentValue);
            Assert.Equal(3, player.InventoryController.PlayerInventory.GetAmountResourceByName("ticket"));
            Assert.Equal(8, player.InventoryController.PlayerInventory.GetAmountResourceByName("wood"));
            Assert.Equal(CraftControllerState.CraftInProgress, player.CraftController.ControllerState);
            Assert.InRange(player.CraftController.CurrentCraft.GetTotalProgress(), 0.35f, 0.45f);
            // The day clock is restored to within 0.1 of its saved cycle time.
            Assert.InRange(GameTimeController.Instance.GetCurrentCycleTime(), cycleTime - 0.1f, cycleTime + 0.1f);

            // ClearSaveModel wipes the stored save, so the next start with kept data falls back to
            // new-game values.
            game.DataManager.MainGameLogic.SaveLoadManager.ClearSaveModel();
            player = Player(TestGame.Start(keepData: true));
            Assert.Equal(0, player.InventoryController.PlayerInventory.GetAmountResourceByName("ticket"));
            Assert.Equal(100f, player.PlayerStatsController.LiveStats.Health.CurrentValue);
        }

        [Fact]
        public void ClosingOrPausingTheGameSavesWhereThePlayerIsAndWhatItPickedUp()
        {
            var game = TestGame.Start();
            var view = game.DataManager.MainGameLogic.LevelManager.Player;
            TestGame.Walk(1f);
            // The tickets are dropped 1.6 up and 2 ahead, at eye height in front of the player,
            // where a press of the use button picks them up.
            game.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator
                .DropOnGround(ItemBasePool.GetItem("ticket"), 3, view.CachedTransform.position + new Vector3(0f, 1.6f, 2f));
            view.InputController.InputPlayerBinder.UseButtonPressed(null, true);
            TestGame.Run(0.2f);
            view.InputController.InputPlayerBinder.UseButtonPressed(null, false);
            TestGame.Run(0.1f);
            var position = view.CachedTransform.position;

            // No TestGame.Save comes before this restart, so quitting alone has to save both the
            // position and the picked-up tickets.
            EngineLoop.Quit();
            game = TestGame.Start(keepData: true);
            Assert.Equal(position, Player(game).LocalPosition);
            Assert.Equal(3, Player(game).InventoryController.PlayerInventory.GetAmountResourceByName("ticket"));

            game.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.position = TestGame.Ground(20f, 20f);
            TestGame.Run(0.1f);
            // Pausing saves too: the next start finds the position set just before the pause.
            EngineLoop.Pause(true);
            Assert.Equal(TestGame.Ground(20f, 20f), Player(TestGame.Start(keepData: true)).LocalPosition);
        }

        [Fact]
        public void LegacySaveTurnsIntoItemCountsOnce()
        {
            var game = TestGame.Start();
            const string oldSave = "{\"Slots\":[{\"ItemName\": \"wood\",\n \"Amount\": 4, \"Condition\": 1},"
                                   + "{\"ItemName\": \"gas_can_medium\", \"Amount\": 2, \"Condition\": 1}],"
                                   + "\"Constructions\":[{\"BaseItemName\": \"wood_wall\", \"Position\": 1}]}";
            var legacy = new JSONObject();
            // The old save is stored encrypted under a SaveData field of the legacy local user
            // data, where the converter looks for it.
            legacy.AddField("SaveData", AES.Encrypt(oldSave, "LEGACY_SAVE_KEY_PLACEHOLDER"));
            game.DataManager.NetworkPart.NetworkApi.LocalUserDataLegacy = legacy.ToString();

            // The converter maps item names to counts: 4 wood stay 4, 2 gas_can_medium become 40
            // gasoline_cell (20 each), and the wall counts once.
            var items = new LegacySavedGameConverter().ScanAndReturnLegacySaveItems();

            Assert.Equal(4, items["wood"]);
            Assert.Equal(40, items["gasoline_cell"]);
            Assert.Equal(1, items["wood_wall"]);
            // A second scan returns nothing, so a given legacy save is converted only once.
            Assert.Empty(new LegacySavedGameConverter().ScanAndReturnLegacySaveItems());
        }

        [Fact]
        public void StatsFallArmourLessensDamageAndDeathStopsThem()
        {
            var stats = Player(TestGame.Start()).PlayerStatsController;
            TestGame.Run(10f);
            // Ten seconds take about 0.5 from hunger, about 0.8 from thirst, and some energy.
            Assert.InRange(stats.LiveStats.Hunger.CurrentValue, 99.4f, 99.6f);
            Assert.InRange(stats.LiveStats.Thirst.CurrentValue, 99.1f, 99.3f);
            Assert.True(stats.LiveStats.Energy.CurrentValue < 100f);

            stats.MakeDamage(50f);
            // 50 damage minus a fifth costs 40 of the 100 health; the third argument compares to 3
            // decimal places.
            Assert.Equal(60f, stats.LiveStats.Health.CurrentValue, 3);

            // 100 damage, 80 after the fifth off, exceeds the 60 left and kills the player.
            stats.MakeDamage(100f);
            Assert.True(stats.LiveStats.IsDead);
            float hunger = stats.LiveStats.Hunger.CurrentValue;
            TestGame.Run(0.5f);
            // Once dead, the stats stop falling, so hunger holds still over half a second.
            Assert.Equal(hunger, stats.LiveStats.Hunger.CurrentValue);
        }

        [Fact]
        public void TimeAwayRestoresEnergyOnLoad()
        {
            var game = TestGame.Start();
            var stats = Player(game).PlayerStatsController;
            stats.LiveStats.Energy.CurrentValue = 50f;
            TestGame.Save(game);
            var save = game.DataManager.MainGameLogic.SaveLoadManager.GetCurrentSaveModel();
            // Moving the logout an hour back makes the restore add time away: energy at 50 comes
            // back at about 86.
            save.PlayerSaveModel.LogoutTs = DateTime.Now.AddHours(-1);

            stats.RestoreFromSaveModel(save.PlayerSaveModel);

            Assert.InRange(stats.LiveStats.Energy.CurrentValue, 85f, 87f);
        }

        [Fact]
        public void CraftingChecksPaysFinishesRefundsSkipsAndUnlocks()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var craft = player.CraftController;
            var inventory = player.InventoryController.PlayerInventory;
            // Records the item of each CraftFinished message so the test can check which craft
            // completed.
            var finished = new Finished();
            EventBus.Instance.Subscribe(Topic.CraftFinished, finished);

            var box = craft.GetCraftableItems().First(item => item.Item.Names[0] == "wooden_box");
            craft.SetCraftableItem(box);
            // wooden_box needs a workbench and starts locked; unlocking it spends one of the two
            // free skill points.
            Assert.Equal(CraftSettingsState.NeedWorkbench, craft.SettingsState);
            Assert.False(box.Unlocked);
            craft.UnlockItem();
            Assert.True(box.Unlocked);
            Assert.Equal(1, player.PlayerSkillsController.FreeSkillPoints);

            var axe = craft.GetCraftableItems().First(item => item.Item.Names[0] == "stone_axe");
            craft.SetCraftableItem(axe);
            // Each axe takes 2 wood, so 6 axes need 12 and exceed the 10 held, while 2 axes take 4
            // and leave 6.
            craft.SetCraftableItemAmount(6);
            Assert.Equal(CraftSettingsState.NotEnoughResources, craft.SettingsState);
            craft.SetCraftableItemAmount(2);
            Assert.Equal(CraftSettingsState.Ok, craft.SettingsState);

            Assert.True(craft.StartNewCraft());
            Assert.Equal(6, inventory.GetAmountResourceByName("wood"));
            // Cancelling refunds the whole 4 wood.
            craft.CancelCraft();
            Assert.Equal(10, inventory.GetAmountResourceByName("wood"));

            craft.SetWorkbench(new GameObject("Workbench").AddComponent<WorkbenchController>());
            Assert.True(craft.StartNewCraft());
            // With a workbench set, the 2-axe craft finishes within 20/3 seconds plus a little
            // more than three frames of slack.
            TestGame.Run(20f / 3f + 0.1f);
            Assert.Equal(2, inventory.GetAmountResourceByName("stone_axe"));
            Assert.Equal("stone_axe", finished.Item);

            // The balance is set straight in PlayerPrefs; skipping a one-axe craft costs 1 of the
            // 5 and hands the axe over at once, making 3.
            PlayerPrefs.SetInt("GameMoney", 5);
            craft.SetCraftableItemAmount(1);
            Assert.True(craft.StartNewCraft());
            craft.SkipCraft();
            TestGame.Run(0.1f);
            Assert.Equal(3, inventory.GetAmountResourceByName("stone_axe"));
            Assert.Equal(4, game.DataManager.ShopManager.GameMoney.GetMoneyAmount());
            EventBus.Instance.Unsubscribe(Topic.CraftFinished, finished);
        }

        [Fact]
        public void ClockRunsAndANewDayFiresItsAction()
        {
            TestGame.Start();
            var clock = GameTimeController.Instance;
            int days = 0;
            clock.OnNewDayStartAction += () => days++;
            // One second before the cycle ends, two seconds of frames carry the clock into day 1
            // at hour 0 and fire the new-day action once.
            clock.SetCurrentCycleTime(clock.GetFullCycleTime() - 1f);

            TestGame.Run(2f);

            Assert.Equal(1, days);
            Assert.Equal(1, clock.GetCurrentGameDay());
            Assert.Equal(0, clock.Hours);
        }

        /// <summary>
        /// Casts each message to FinishCraftMessage, which holds because it is subscribed only to
        /// CraftFinished, and keeps the item's first name.
        /// </summary>
        private class Finished : ISubscriber
        {
            public string Item;

            public void ReceiveMessage(BaseEventBusMessage baseMessage)
            {
                Item = ((FinishCraftMessage)baseMessage).Item.Names[0];
            }
        }
    }
}
