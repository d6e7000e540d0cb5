/*
 * Exercises the market, oil refinery, safe-house terminals and doors in a started test game. Each
 * test reaches a building by standing the player before it and pressing use. It then reads or
 * clicks the opened panel's children by transform path and checks inventory counts, labels, lock
 * states or animation states. TestGame.Run advances game time between steps, so each assertion
 * after an action depends on those waits. The market test saves and starts again with kept data,
 * while the refinery test edits the save model and reloads the level.
 */
using System;
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World;
using Controllers.World.Technics;
using Controllers.World.Technics.SafeHouse;
using Models.FactoryManager;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UI.GameUi.GameInventory;
using UI.GameUi.Market;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class BuildingsTests
    {
        /// <summary>
        /// The player is reached through the data manager and level manager on each call, so
        /// callers fetch it again from the new GameManager after a restart.
        /// </summary>
        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        /// <summary>
        /// Stands the player two units before the thing, facing it, and taps the use button.
        /// </summary>
        private static void UseInFront(PlayerViewController player, Component thing)
        {
            // Only the position is set, two units back along z from the building's position.
            player.CachedTransform.position = thing.transform.position - new Vector3(0f, 0f, 2f);
            // Press and release are separate calls, each followed by a short run, so the game sees
            // the button held for at least one step before it is let go.
            player.InputController.InputPlayerBinder.UseButtonPressed(null, true);
            TestGame.Run(0.1f);
            player.InputController.InputPlayerBinder.UseButtonPressed(null, false);
            TestGame.Run(0.1f);
        }

        /// <summary>
        /// Transform.Find takes a slash-separated path below the panel. A wrong path gives null,
        /// and reading the label then throws, so a renamed child fails the test at this point.
        /// </summary>
        private static string Text(Component panel, string path)
        {
            return panel.transform.Find(path).GetComponent<UILabel>().text;
        }

        private static void Click(Component panel, string path)
        {
            // The click goes straight to the child through NGUI's UICamera.Notify, without input
            // or raycasts.
            UICamera.Notify(panel.transform.Find(path).gameObject, "OnClick", null);
        }

        private static bool Notice(string key)
        {
            // True when any UILabel in the scene shows exactly the given key string.
            return Object.FindObjectsOfType<UILabel>().Any(label => label.text == key);
        }

        [Fact]
        public void MarketBuysAndSellsForTicketsRefusesAndKeepsItsPrices()
        {
            // Worked through in order: buying with no tickets fails, and selling wood gives 5.
            // Adding 20 makes 25, and a bottle at 10 leaves 15. A purchase that has no room
            // refuses, and the raised price outlives a reload.
            var game = TestGame.Start();
            var inventory = Player(game).GlobalPlayer.InventoryController.PlayerInventory;
            UseInFront(Player(game), Object.FindObjectOfType<MarketController>());
            var panel = Object.FindObjectOfType<MarketPanel>();
            // The market lists two goods to buy and two to sell.
            Assert.Equal(2, panel.transform.Find("BuyList").childCount);
            Assert.Equal(2, panel.transform.Find("SellList").childCount);
            Assert.Equal("10", Text(panel, "BuyList/water_bottle/Price"));

            Click(panel, "BuyList/water_bottle");
            Assert.True(Notice("ui-not_enough_tickets"));
            // Selling wood takes the whole stack: wood drops to 0 and tickets rise to 5.
            Click(panel, "SellList/wood");
            Assert.Equal(0, inventory.GetAmountResourceByName("wood"));
            Assert.Equal(5, inventory.GetAmountResourceByName("ticket"));

            // 5 + 20 = 25 tickets, enough for a bottle at 10, which leaves 15.
            inventory.AddItem("ticket", 20);
            Click(panel, "BuyList/water_bottle");
            Assert.Equal(3, inventory.GetAmountResourceByName("water_bottle"));
            Assert.Equal(15, inventory.GetAmountResourceByName("ticket"));
            // One purchase lifts the bottle's price from 10 to 11.
            Assert.Equal("11", Text(panel, "BuyList/water_bottle/Price"));

            // 400 stone is added to fill the inventory, so the next purchase has no room. The
            // refusal must leave the tickets at 15.
            inventory.AddItem("stone", 400);
            Click(panel, "BuyList/gasoline_cell");
            Assert.True(Notice("ui-not_enough_place"));
            Assert.Equal(15, inventory.GetAmountResourceByName("ticket"));

            // Saving and starting with keepData checks that the price of 11 is stored rather than
            // reset to 10.
            TestGame.Save(game);
            game = TestGame.Start(keepData: true);
            UseInFront(Player(game), Object.FindObjectOfType<MarketController>());
            Assert.Equal("11", Text(Object.FindObjectOfType<MarketPanel>(), "BuyList/water_bottle/Price"));
        }

        [Fact]
        public void OilRefineryMakesCellsWhileTheGameIsClosedAndGivesThem()
        {
            // Instead of waiting in game time, the world is copied into the save model, and the
            // refinery's last spawn time is moved five hours back. LoadLevel then rebuilds the
            // island from that edited model.
            var logic = TestGame.Start().DataManager.MainGameLogic;
            logic.SaveLoadManager.GrabGameWorldDataToSaveModel();
            var refinery = logic.SaveLoadManager.GetCurrentSaveModel().AllScenesSaveModel.ScenesData["Island"]
                .PrePlacedBuildingsSaveModels.First(building => building.TemplateName == "oil_refinery")
                .GetComponentByType(OilRefinerySaveModelComponent.StringName) as OilRefinerySaveModelComponent;
            refinery.LastSpawnTime = DateTime.Now.AddHours(-5);
            logic.LoadLevel(logic.LevelManager.SelectedScene);
            TestGame.Run(0.1f);

            UseInFront(logic.LevelManager.Player, Object.FindObjectOfType<OilRefineryConstroller>());
            var panel = Object.FindObjectOfType<OilRefineryPanel>();
            // Five hours away leave 2 cells ready.
            Assert.Equal("2", Text(panel, "ResultSlot/Amount"));
            // Only the 00:59: prefix of the timer is checked, because the seconds depend on how
            // long the run took.
            Assert.StartsWith("00:59:", Text(panel, "TimeLeft"));

            // Taking moves both cells into the inventory and blanks the slot's amount label.
            Click(panel, "TakeButton");
            Assert.Equal(2, logic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("gasoline_cell"));
            Assert.Equal(string.Empty, Text(panel, "ResultSlot/Amount"));
            // TestGame.Errors must stay empty through the reload and the take.
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void SafeHouseTerminalTeleportsForFiveCellsBehindTheScreenEffect()
        {
            var player = Player(TestGame.Start());
            var terminals = Object.FindObjectsOfType<SafeHouseTerminalController>();
            // Terminals are told apart by SafeHouseId: 1 is the one used, 2 is the destination.
            var west = terminals.First(terminal => terminal.SafeHouseId == 1);
            var east = terminals.First(terminal => terminal.SafeHouseId == 2);
            UseInFront(player, west);
            var panel = Object.FindObjectOfType<SafehouseTerminalPanel>();
            Assert.True(panel.IsShowing);

            // 4 cells in the fuel slot are too few, so the teleport button returns false.
            west.FuelSlot.PlaceItem(ItemHolderFactory.GetItem("gasoline_cell", 4), true);
            Assert.False(panel.OnTeleportButtonClicked(2));
            // With 7 cells the trip goes ahead and leaves 2 in the slot, so it costs 5.
            west.FuelSlot.PlaceItem(ItemHolderFactory.GetItem("gasoline_cell", 7), true);
            Assert.True(panel.OnTeleportButtonClicked(2));
            Assert.Equal(2, west.FuelSlot.HasItemAmount("gasoline_cell"));
            // Movement is locked as soon as the teleport starts.
            Assert.Equal(PlayerLockState.LockMovement, player.PlayerMovementController.LockState);

            // After 8.1 s the player stands on the east terminal's teleport point while the screen
            // fill is still above 0.9, so the move happens behind the effect.
            TestGame.Run(8.1f);
            Assert.Equal(east.TeleportPoint.position, player.CachedTransform.position);
            Assert.True(player.PlayerCameraFxController.ScreenEffects.TeleportFill > 0.9f);
            // 5.5 s more, 13.6 s in all, and movement is free again.
            TestGame.Run(5.5f);
            Assert.Equal(PlayerLockState.NotLocked, player.PlayerMovementController.LockState);
        }

        [Fact]
        public void DoorsOpenAndCloseByHandOrFromTheirRemoteSwitch()
        {
            var player = Player(TestGame.Start());
            // The same door toggles: the first use plays Door_Open, the second Door_Close.
            var door = Object.FindObjectOfType<RotatedDoor>().GetComponent<Animation>();
            UseInFront(player, door);
            Assert.True(door.IsPlaying("Door_Open"));
            UseInFront(player, door);
            Assert.True(door.IsPlaying("Door_Close"));

            // The store door does not open by hand; only its remote switch plays
            // OpenDoorRightSide.
            var storeDoor = Object.FindObjectOfType<EnvironmentRotatedDoor>().GetComponent<Animation>();
            UseInFront(player, storeDoor);
            Assert.False(storeDoor.IsPlaying("OpenDoorRightSide"));
            UseInFront(player, Object.FindObjectOfType<RemoteDoorController>());
            Assert.True(storeDoor.IsPlaying("OpenDoorRightSide"));

            // The garage door uses an Animator, checked by state name on layer 0.
            var garageDoor = Object.FindObjectOfType<GarageDoorController>().GetComponent<Animator>();
            UseInFront(player, garageDoor);
            Assert.True(garageDoor.GetCurrentAnimatorStateInfo(0).IsName("OpenDoor"));
            // Its opening must play a garage_door clip on one of SoundManager's AudioSources.
            Assert.Contains(SoundManager.Instance.GetComponents<AudioSource>(), source => source.isPlaying && source.clip.name == "garage_door");
            UseInFront(player, garageDoor);
            Assert.True(garageDoor.GetCurrentAnimatorStateInfo(0).IsName("CloseDoor"));
        }
    }
}
