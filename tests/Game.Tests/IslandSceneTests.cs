/*
 * Island scene tests on a game started by TestGame.Start. Each test places and aims the player
 * with TestGame.LookAt and Ground, then checks the sky's time, a no-build zone, a loot crate, the
 * rebel base's guards and alarm, the beach sound zone, and a crafted doghouse with its dog
 * surviving a save. PressUse holds the use button 0.2 s and then releases it. Hold makes sure one
 * piece of an item is present and takes it in hand. PlayingLoops names the SoundManager's clips
 * that are playing above half volume.
 */
using System;
using System.Linq;
using Controllers;
using Controllers.Characters.LifeForm;
using Controllers.Characters.LifeForm.Pet;
using Controllers.Characters.PlayerControllers;
using Controllers.World;
using Controllers.World.Locations.RebelBase;
using Models.Interactive;
using Models.MapConstructions;
using UI.GameUi.GameInventory;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class IslandSceneTests
    {
        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        private static void PressUse(PlayerViewController player)
        {
            player.InputController.InputPlayerBinder.UseButtonPressed(null, true);
            // A 0.2 s hold counts as a plain use; the long-tap check elsewhere in these tests
            // holds 1.2 s.
            TestGame.Run(0.2f);
            player.InputController.InputPlayerBinder.UseButtonPressed(null, false);
            TestGame.Run(0.1f);
        }

        /// <summary>
        /// Takes the item in hand from the inventory, as a tap on its quick slot.
        /// </summary>
        private static void Hold(PlayerViewController player, string item)
        {
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            // An item is added only when none is held, so the inventory gains at most one piece.
            if (inventory.GetAmountResourceByName(item) == 0)
            {
                inventory.AddItem(item, 1);
            }

            // First throws InvalidOperationException if no slot holds the item.
            player.UseItem(inventory.Slots.First(slot => slot.Item.Names[0] == item));
        }

        private static string[] PlayingLoops(GameManager game)
        {
            // The 0.5 volume bar leaves out loops that are fading and below half volume.
            return game.SoundManager.GetComponents<AudioSource>().Where(source => source.isPlaying && source.volume > 0.5f)
                .Select(source => source.clip.name).ToArray();
        }

        [Fact]
        public void TheIslandHoldsItsSkyNoBuildZonesLootCratesAndRebelBase()
        {
            var game = TestGame.Start();
            var player = Player(game);
            GameTimeController.Instance.SetCurrentCycleTime(1140f);
            // One frame lets the sky take up the new cycle time before its hour is read.
            TestGame.Run(0.1f);
            Assert.InRange(Object.FindObjectOfType<TOD_Sky>().Cycle.Hour, 22.8f, 22.9f);

            // Beside the market, facing away from it.
            Hold(player, "brick_foundation");
            TestGame.LookAt(player, TestGame.Ground(-40f, 57.5f), TestGame.Ground(-40f, 54.5f));
            // Three seconds let the placement preview find that the spot is in a no-build zone.
            TestGame.Run(3f);
            Assert.True(player.PlayerUiController.GameScreenView.NoConstructionGo.activeSelf);
            player.InputController.InputPlayerBinder.PlaceButtonClicked(null);
            // Pressing place in the zone builds nothing.
            Assert.Empty(Object.FindObjectsOfType<ConstructionObject>());

            TestGame.LookAt(player, TestGame.Ground(-66f, 60.5f), TestGame.Ground(-66f, 62f, 0.4f));
            PressUse(player);
            // Names the items the opened crate's panel shows with an amount above zero.
            var shownLoot = Object.FindObjectOfType<InventoryBoxPanel>().GetComponentsInChildren<ItemHolderSlotViewController>()
                .Where(slot => slot.ItemHolder != null && slot.ItemHolder.Amount > 0).Select(slot => slot.ItemHolder.Item.Names[0]);
            Assert.Contains("wood", shownLoot);
            // Closing the crate panel returns the screen to play before the next step.
            player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.Hide();

            // In front of the alarm speaker: the guards wake, and the use button sounds the alarm.
            TestGame.LookAt(player, TestGame.Ground(360f, 348f), TestGame.Ground(360f, 350f, 1f));
            // Polls in 0.1 s steps for at most 4 s and stops as soon as any guard exists.
            for (int step = 0; step < 40 && Object.FindObjectsOfType<EnemyHumanoid>().Length == 0; step++)
            {
                TestGame.Run(0.1f);
            }

            Assert.InRange(Object.FindObjectsOfType<EnemyHumanoid>().Length, 3, 5);
            PressUse(player);
            // The use press at the speaker has switched the base's alert on.
            Assert.True(Object.FindObjectOfType<RebelBaseLocation>().IsAlertEnabled());
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void TheBeachSoundZonePlaysTheShoreAndFadesBackInWhenWalkedBackInto()
        {
            var game = TestGame.Start();
            var player = Player(game);
            // One second lets the level settle before the player is moved into the zone.
            TestGame.Run(1f);
            // x = 625 is inside the beach zone and x = 560 below is outside it.
            player.CachedTransform.position = TestGame.Ground(625f, 0f);
            TestGame.Run(1f);
            Assert.Equal(new[] { "sea_shore_sounds" }, PlayingLoops(game));

            // Out, and back in while the shore's loop still fades out.
            player.CachedTransform.position = TestGame.Ground(560f, 0f);
            TestGame.Run(0.3f);
            player.CachedTransform.position = TestGame.Ground(625f, 0f);
            TestGame.Run(1.5f);
            // A one-element result shows the shore loop is back above half volume after the
            // re-entry, and is not also playing a second time.
            Assert.Equal(new[] { "sea_shore_sounds" }, PlayingLoops(game));
        }

        [Fact]
        public void ACraftedDoghousePlacedOnTheGroundBringsTheDog()
        {
            var game = TestGame.Start();
            var player = Player(game);
            // Opens the craft panel; the doghouse and start button are then clicked through their
            // child paths.
            player.InputController.InputPlayerBinder.CraftButtonClicked(null);
            var panel = player.PlayerUiController.GameScreenView.CraftPanel;
            UICamera.Notify(panel.transform.Find("ItemsList/doghouse").gameObject, "OnClick", null);
            UICamera.Notify(panel.transform.Find("Settings/StartCraftButton").gameObject, "OnClick", null);
            // 130 steps of 0.5 s give 65 s of game time for the craft to finish.
            for (int step = 0; step < 130; step++)
            {
                EngineLoop.Step(0.5f);
            }

            Assert.Equal(1, player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("doghouse"));
            panel.Hide();
            Hold(player, "doghouse");
            // Aims from the origin at the ground 3 units ahead, where the doghouse is expected to
            // be placed.
            TestGame.LookAt(player, TestGame.Ground(0f, 0f), TestGame.Ground(0f, 3f));
            player.InputController.InputPlayerBinder.PlaceButtonClicked(null);

            var doghouse = Object.FindObjectOfType<DoghouseController>();
            // The doghouse lies on the aimed ground point to within two decimal places.
            Assert.Equal(0f, Vector3.Distance(TestGame.Ground(0f, 3f), doghouse.transform.position), 2);
            Assert.Equal("doghouse", doghouse.GetComponent<GroundPlacedBase>().BaseItem.Names[0]);
            TestGame.Run(0.1f);
            // Exactly one dog has come with the doghouse. Its state is set to one the test can
            // look for after the restart.
            Assert.Single(Object.FindObjectsOfType<DogPet>()).ChangeState(DogPet.PetState.WalkAround);
            // Placing the doghouse used up the crafted one.
            Assert.Equal(0, player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("doghouse"));

            // The dog is saved with its doghouse.
            TestGame.Save(game);
            TestGame.Start(keepData: true);
            Assert.Equal(DogPet.PetState.WalkAround, Assert.Single(Object.FindObjectsOfType<DogPet>()).CurrentState);
            Assert.Empty(TestGame.Errors);
        }
    }
}
