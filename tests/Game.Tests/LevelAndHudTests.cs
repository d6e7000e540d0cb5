/*
 * Tests of the player in a started level: placement and HUD on entry, joystick movement, and the
 * use button's use, long tap and pick-up. They also cover weapon fire and bare-hand punches,
 * damage, death and respawn, swimming, diving and drinking, and the HUD's bars, clock and buttons.
 * TestThing is a collider-backed world object that implements the interaction and hit interfaces.
 * It only counts what reaches it, so the tests can see which of the player's actions landed.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Base;
using Controllers.World.Water;
using Models.FactoryManager;
using Models.Interactive.Interfaces;
using UI.GameUi.HUD;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelAndHudTests
    {
        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        /// <summary>
        /// A thing in the world with a collider, counting how the player used it and the hits it took.
        /// </summary>
        private class TestThing : MonoBehaviour, IBaseInteractive, ILongTapInteractive, IHitable
        {
            public int Uses;
            public int LongTaps;
            public float Damage;

            public static TestThing Place(Vector3 position)
            {
                var thing = new GameObject("Thing").AddComponent<TestThing>();
                // With no mesh, the collider keeps its default unit-size box centred on the
                // object, which gives the player's aim something to hit.
                thing.gameObject.AddComponent<BoxCollider>();
                thing.transform.position = position;
                return thing;
            }

            public bool Use(PlayerViewController pvc = null) { Uses++; return true; }
            public void ByLongTapUse() { LongTaps++; }
            /// <summary>
            /// Each hit adds the item's damage points times the hit's coefficient; the rifle test
            /// expects 25 per shot.
            /// </summary>
            public void Hit(HitMessage message) { Damage += message.Item.BaseProperties.DamagePoints * message.DamageCoeff; }
            public MaterialType GetMaterialType() { return MaterialType.Wood; }
            public float GetMaxHp() { return 100f; }
            /// <summary>
            /// Health is derived from the damage taken; the setters ignore their values, so only
            /// Hit changes it.
            /// </summary>
            public float GetCurrentHp() { return 100f - Damage; }
            public bool NeedShowDamage() { return true; }
            public void SetMaxHp(float newHp) { }
            public void SetCurrentHp(float hp) { }
            public bool IsAlive() { return true; }
        }

        private static void PressUse(PlayerViewController player, float seconds)
        {
            player.InputController.InputPlayerBinder.UseButtonPressed(null, true);
            TestGame.Run(seconds);
            player.InputController.InputPlayerBinder.UseButtonPressed(null, false);
            TestGame.Run(0.1f);
        }

        [Fact]
        public void EnteringTheLevelPlacesThePlayerWithTheSimpleHud()
        {
            var game = TestGame.Start();
            // One second lets the player finish entering the level before its state is read.
            TestGame.Run(1f);

            var player = Player(game);
            Assert.True(player.Initialized);
            Assert.Equal(player.GlobalPlayer.LocalPosition, player.CachedTransform.position);
            Assert.Equal("HUD_Simple", player.PlayerUiController.GameScreenView.ScreenMode);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void JoystickMovesThePlayerAndTheModelFollows()
        {
            var player = Player(TestGame.Start());
            // A second of walking is expected to move the player about four units along z.
            TestGame.Walk(1f);

            Assert.InRange(player.CachedTransform.position.z, 3.5f, 4.5f);
            Assert.Equal(player.CachedTransform.position, player.GlobalPlayer.LocalPosition);
        }

        [Fact]
        public void UseButtonUsesLongTapsAndPicksUpWhatIsInView()
        {
            var player = Player(TestGame.Start());
            // Placed 2 units ahead at the 1.6 height of the player's eye, where the use button's
            // aim falls.
            var thing = TestThing.Place(TestGame.Ground(0f, 2f, 1.6f));

            PressUse(player, 0.2f);
            Assert.Equal(1, thing.Uses);
            // A 1.2 s hold counts as a long tap, where the 0.2 s press above counted as a plain
            // use.
            PressUse(player, 1.2f);
            Assert.Equal(1, thing.LongTaps);

            // Destroying the thing at once frees the spot, so the next press reaches the dropped
            // tickets.
            Object.DestroyImmediate(thing.gameObject);
            var itemCreator = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator;
            itemCreator.DropOnGround(ItemBasePool.GetItem("ticket"), 7, TestGame.Ground(0f, 2f, 1.6f));
            PressUse(player, 0.2f);
            Assert.Equal(7, player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("ticket"));
        }

        [Fact]
        public void AttackWithAWeaponSpendsAmmoAndHitsTheTargetInFront()
        {
            var player = Player(TestGame.Start());
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            inventory.AddItem("ak47", 1);
            inventory.AddItem("ammo_rifle", 30);
            var target = TestThing.Place(TestGame.Ground(0f, 10f, 1.6f));

            player.UseItem(inventory.Slots.First(slot => slot.Item.Names[0] == "ak47"));
            player.InputController.InputPlayerBinder.AttackButtonPressed(null, true);
            // Half a second of held fire is expected to spend 4 to 6 rounds.
            TestGame.Run(0.5f);
            player.InputController.InputPlayerBinder.AttackButtonPressed(null, false);

            int shots = 30 - inventory.GetAmountResourceByName("ammo_rifle");
            Assert.InRange(shots, 4, 6);
            // Damage follows the rounds spent, at 25 per shot, so every shot reached the target 10
            // units ahead.
            Assert.Equal(shots * 25f, target.Damage);

            // With the rifle put away the bare hands punch what is within reach, once a cycle.
            player.UseItem(inventory.Slots.First(slot => slot.Item.Names[0] == "ak47"));
            var near = TestThing.Place(TestGame.Ground(0f, 1.5f, 1.6f));
            player.InputController.InputPlayerBinder.AttackButtonPressed(null, true);
            TestGame.Run(2.5f);
            // A 2.5 s hold against a thing 1.5 units ahead adds up to 20 damage from the bare
            // hands.
            Assert.Equal(20f, near.Damage);
        }

        [Fact]
        public void HurtDieAndRespawnAtTheSpawnPoint()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var flash = Object.FindObjectOfType<UiScreenEffectsController>().WidgetToFade;

            player.MakeDamage(10f);
            TestGame.Run(0.2f);
            // 10 damage leaves 92 health.
            Assert.Equal(92f, player.GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentValue);
            Assert.True(flash.alpha > 0f);

            // Moving the player away from the spawn point first means the final position check
            // shows a real respawn.
            player.CachedTransform.position = TestGame.Ground(30f, 30f);
            player.MakeDamage(500f);
            Assert.Equal("HUD_Death", player.PlayerUiController.GameScreenView.ScreenMode);
            Assert.Equal(PlayerLockState.FullLock, player.PlayerMovementController.LockState);

            // Two seconds bring the respawn back to the simple HUD with full health.
            TestGame.Run(2f);
            Assert.Equal("HUD_Simple", player.PlayerUiController.GameScreenView.ScreenMode);
            Assert.Equal(100f, player.GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentValue);
            Assert.Equal(game.DataManager.MainGameLogic.LevelManager.SelectedScene.RespawnPosition, player.CachedTransform.position);
        }

        [Fact]
        public void PlayerWalksIntoTheSeaSwimsDivesAndDrinksAtThePond()
        {
            var player = Player(TestGame.Start());
            var stats = player.GlobalPlayer.PlayerStatsController.LiveStats;
            // The sea's top is at 0: where the ground is a metre under it, the player is in the water.
            player.CachedTransform.position = TestGame.Ground(0f, 655f);
            // A short run lets the movement controller notice the water.
            TestGame.Run(0.2f);
            Assert.True(player.PlayerMovementController.InWaterMode);
            TestGame.Walk(6f);
            Assert.True(player.PlayerMovementController.InWaterMode);
            Assert.False(player.PlayerMovementController.UnderWaterMode);

            // A finger on the right half drawn down tilts the view down; swimming on dives.
            var look = new Vector2(Screen.width * 0.75f, 400f);
            Input.SetTouches(new Touch { fingerId = 2, position = look, phase = TouchPhase.Began });
            TestGame.Run(0.05f);
            Input.SetTouches(new Touch { fingerId = 2, position = look - new Vector2(0f, 300f), deltaPosition = new Vector2(0f, -300f), phase = TouchPhase.Moved });
            TestGame.Run(0.05f);
            // Calling SetTouches with no touches lifts the finger, so the walk below runs without
            // it.
            Input.SetTouches();
            TestGame.Walk(3f);
            Assert.True(player.PlayerMovementController.UnderWaterMode);
            TestGame.Run(2f);
            // Two seconds under water draw down the oxygen level.
            Assert.True(stats.O2Level.CurrentValue < stats.O2Level.MaxValue);

            // At the pond's edge, looking down at its water.
            player.LockMovement(true);
            // Leaving the underwater mode set above puts the player back on dry-land movement
            // before the move to the pond.
            player.SetUnderwaterMode(false);
            player.CachedTransform.position = TestGame.Ground(-120f, 27f);
            player.CachedTransform.eulerAngles = Vector3.zero;
            // Pitching the view 40° down aims the use button at the pond's water.
            player.PlayerMovementController.CameraPivot.localRotation = Quaternion.Euler(40f, 0f, 0f);
            TestGame.Run(0.5f);
            // Being out of water mode here shows the drink comes from the use press and not from
            // swimming.
            Assert.False(player.PlayerMovementController.InWaterMode);
            stats.Thirst.CurrentValue = 50f;
            PressUse(player, 0.2f);
            // One use at the pond brings thirst from 50 to within 0.1 of its maximum.
            Assert.InRange(stats.Thirst.CurrentValue, stats.Thirst.MaxValue - 0.1f, stats.Thirst.MaxValue);
        }

        [Fact]
        public void HudFollowsTheModelAndItsButtonsOpenPanelsAndStepTheTutorial()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var screen = player.PlayerUiController.GameScreenView;

            player.MakeDamage(50f);
            TestGame.Run(0.2f);
            // As 10 damage left 92 health above, 50 damage leaves 60 of 100, so some bar shows a
            // fill of 0.6.
            Assert.Contains(Object.FindObjectsOfType<UiChangingStatView>(), bar => Mathf.Approximately(bar.FillSprite.fillAmount, 0.6f));
            var clock = Controllers.World.GameTimeController.Instance;
            // The label shows hours unpadded and minutes with two digits, such as "7 : 05".
            Assert.Equal(clock.Hours + " : " + clock.Minutes.ToString("00"), screen.GameTimeWidget.TimeLabel.text);

            var craftButton = Object.FindObjectsOfType<UIEventListener>().First(listener => listener.name == "CraftButton");
            UICamera.Notify(craftButton.gameObject, "OnClick", null);
            // Clicking the craft button moves the tutorial index stored in PlayerPrefs on to 1.
            Assert.Equal(1, PlayerPrefs.GetInt("tutorialIndex"));

            player.InputController.InputPlayerBinder.InventoryButtonClicked(null);
            Assert.True(screen.PlayerInventoryInteractionPanel.IsShowing);
            Assert.Equal("HUD_Inventory", screen.ScreenMode);
            // The inventory panel is hidden before the craft button is tried.
            screen.PlayerInventoryInteractionPanel.Hide();
            player.InputController.InputPlayerBinder.CraftButtonClicked(null);
            Assert.True(screen.CraftPanel.IsShowing);

        }
    }
}
