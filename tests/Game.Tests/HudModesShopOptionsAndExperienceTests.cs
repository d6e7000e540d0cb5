/*
 * Plays the game's HUD as a touch player would: items are taken in hand by tapping their quick
 * slot view, buttons are pressed with OnClick or OnPress notifications, and the view is turned by
 * a simulated swipe. Tests read GameScreenView.ScreenMode and label texts to follow the HUD
 * through weapon, scope, boat and map modes. Other tests cover the options panel and its settings
 * surviving a restart that keeps data, experience gained from fox kills, a refused shop purchase
 * and the after-death dialog. ShootAFox depends on LookAt and HoldAttack: it waits for the fox to
 * reach the player, turns to it and fires.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.LifeForm;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Boats;
using Controllers.World.Spawn;
using Models.FactoryManager;
using UI.GameUi;
using UI.GameUi.GameDialogs;
using UI.GameUi.GameInventory;
using UI.GameUi.InteractiveItemDialogs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HudModesShopOptionsAndExperienceTests
    {
        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        /// <summary>
        /// The path is relative to the view's transform; a wrong path makes Find return null and
        /// the call throws.
        /// </summary>
        private static GameObject Button(Component view, string path)
        {
            return view.transform.Find(path).gameObject;
        }

        private static void Click(Component view, string path)
        {
            UICamera.Notify(Button(view, path), "OnClick", null);
        }

        /// <summary>
        /// Gives the player the item and taps its quick slot, as the player takes it in hand.
        /// </summary>
        private static void TakeInHand(PlayerViewController player, string itemName)
        {
            player.GlobalPlayer.InventoryController.PlayerInventory.AddItem(itemName, 1);
            // The quick slot view is chosen by comparing its holder's item with the pool's item of
            // that name; tapping the same item a second time takes it out of hand again.
            var slot = player.PlayerUiController.GameScreenView.QuickSlotsPanel.GetComponentsInChildren<ItemHolderSlotViewController>()
                .First(view => view.ItemHolder.Item == ItemBasePool.GetItem(itemName));
            UICamera.Notify(slot.gameObject, "OnClick", null);
        }

        private static void HoldAttack(GamePlayScreenView screen, float seconds)
        {
            var attackButton = Button(screen.WeaponViewHud, "AttackButton");
            // OnPress true starts the attack and OnPress false ends it, with the given seconds run
            // in between.
            UICamera.Notify(attackButton, "OnPress", true);
            TestGame.Run(seconds);
            UICamera.Notify(attackButton, "OnPress", false);
        }

        /// <summary>
        /// Turns the view onto the point with a finger's swipe on the right half of the screen.
        /// </summary>
        private static void LookAt(PlayerViewController player, Vector3 point)
        {
            var pivot = player.PlayerMovementController.CameraPivot;
            var direction = point - pivot.position;
            // Yaw is the signed turn from the body's current heading to the point's heading from
            // Atan2(x, z); pitch is the point's elevation, negated, less the pivot's current
            // pitch.
            float yaw = Mathf.DeltaAngle(player.CachedTransform.eulerAngles.y, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg);
            float pitch = -Mathf.Asin(direction.y / direction.magnitude) * Mathf.Rad2Deg - Mathf.DeltaAngle(0f, pivot.localEulerAngles.x);
            // The touch is on the right half at three quarters of the screen width, and the angles
            // are divided by 0.2 to give the swipe delta, so a 30 degree yaw becomes a delta of
            // 150 along x.
            Input.SetTouches(new Touch { fingerId = 2, position = new Vector2(Screen.width * 0.75f, 300f), deltaPosition = new Vector2(yaw, -pitch) / 0.2f, phase = TouchPhase.Moved });
            // The moved touch lasts one short run, then the touches are cleared so the turn is
            // applied only once.
            TestGame.Run(0.01f);
            Input.SetTouches();
            TestGame.Run(0.01f);
        }

        /// <summary>
        /// A fox comes at the player from the side given; the player turns to it and fires until it
        /// is dead.
        /// </summary>
        private static void ShootAFox(PlayerViewController player, float side)
        {
            // The fox appears 5 units along z, offset sideways by the given side.
            var position = TestGame.Ground(side, 5f);
            var placer = new BasicLifeFormSpawnPlacer(new GameObject("Creatures"));
            placer.Position = position;
            placer.SetDefaultModel(BasicLifeFormType.Fox);
            placer.UpdateOwnerCluster();
            var fox = Object.FindObjectsOfType<PredatorAnimal>().First(creature => creature.GetCachedTransform().position == position);
            var health = player.GlobalPlayer.PlayerStatsController.LiveStats.Health;
            // A bite takes up to 75 points, so the player starts each fight whole and outlives the first bite.
            health.UpdateStat(health.MaxValue);
            float healthBefore = health.CurrentValue;
            // Runs in 0.1 second steps, for at most 10 seconds, until the player's health drops,
            // which means the fox has reached the player and bitten.
            for (float time = 0f; time < 10f && health.CurrentValue >= healthBefore; time += 0.1f)
            {
                TestGame.Run(0.1f);
            }

            LookAt(player, fox.ThisTarget.CachedTransform.position);
            HoldAttack(player.PlayerUiController.GameScreenView, 0.3f);
            Assert.False(fox.IsAlive());
        }

        [Fact]
        public void AxeInHandShowsTheAttackButtonAndAPressHitsATree()
        {
            var game = TestGame.Start();
            TestGame.Run(0.5f);
            var player = Player(game);
            var screen = player.PlayerUiController.GameScreenView;
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            // The player stands 1.5 units short of the first tree along z.
            var tree = Object.FindObjectsOfType<ResourceProducer>().First(producer => producer.ProducerType == Models.ResourceProducerType.Tree);
            player.CachedTransform.position = tree.transform.position - new Vector3(0f, 0f, 1.5f);
            int wood = inventory.GetAmountResourceByName("wood");

            TakeInHand(player, "stone_axe");
            Assert.Equal("HUD_Weapon", screen.ScreenMode);
            Assert.True(Button(screen.WeaponViewHud, "AttackButton").activeInHierarchy);
            // Holding attack for 0.6 seconds gives exactly one more wood.
            HoldAttack(screen, 0.6f);
            Assert.Equal(wood + 1, inventory.GetAmountResourceByName("wood"));

            TakeInHand(player, "stone_axe");
            Assert.Equal("HUD_Simple", screen.ScreenMode);
            Assert.False(Button(screen.WeaponViewHud, "AttackButton").activeInHierarchy);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void SniperRifleAimShowsItsScopeAndTheBoatMapIsTheTravelMap()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var screen = player.PlayerUiController.GameScreenView;
            player.GlobalPlayer.InventoryController.PlayerInventory.AddItem("ammo_sniper", 12);

            // The ammo label shows the 12 rounds in the inventory.
            TakeInHand(player, "svd");
            TestGame.Run(0.1f);
            Assert.Equal("12", screen.WeaponViewHud.AmmoWidget.AmmoLabel.text);
            // The aim button toggles the scope mode on and off again.
            Click(screen.WeaponViewHud, "AimButton");
            Assert.Equal("HUD_Sniper_Aim", screen.ScreenMode);
            Assert.True(screen.SniperRifleAimView.gameObject.activeSelf);
            Click(screen.WeaponViewHud, "AimButton");
            Assert.Equal("HUD_Weapon", screen.ScreenMode);

            // Boarding the boat and opening its map gives the travel map; closing the map returns
            // to the boat mode, and leaving the boat returns to the weapon mode held before.
            Object.FindObjectOfType<SceneBoatViewController>().Use(player);
            Click(screen.MapButtons, "InBoatMapButton");
            Assert.Equal("HUD_Map_Travel", screen.ScreenMode);
            Click(screen.MapPanel, "Root/CloseButton");
            Assert.Equal("HUD_Boat", screen.ScreenMode);
            Click(screen.BoatControlPanel, "ExitButton");
            Assert.Equal("HUD_Weapon", screen.ScreenMode);
        }

        [Fact]
        public void OptionsPanelSwitchesTheGravityOfGroundItemsAndTheDrawDistanceAndKeepsThem()
        {
            var game = TestGame.Start();
            TestGame.Run(0.5f);
            var level = game.DataManager.MainGameLogic.LevelManager;
            var box = level.PlayerConstructionsManager.GroundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(
                ItemBasePool.GetItem("wooden_box"), TestGame.Ground(0f, 5f, 2f), Vector3.zero);
            // A cell far out at (220, 0, 20) is inactive at the starting draw distance.
            var farCell = level.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(new Vector3(220f, 0f, 20f));
            Assert.False(farCell.IsActive);

            UICamera.Notify(level.Player.PlayerUiController.GameScreenView.OptionsButton, "OnClick", null);
            var options = Object.FindObjectOfType<IngameOptionsPanel>();
            // With gravity on, the box placed 2 units up drops to the ground within a second, and
            // the longer draw distance activates the far cell.
            Click(options, "GravityButton");
            Click(options, "DrawDistanceButton");
            TestGame.Run(1f);
            Assert.Equal(TestGame.Ground(0f, 5f).y, box.CachedTransform.position.y, 3);
            Assert.True(farCell.IsActive);
            Click(options, "CloseButton");
            TestGame.Run(0.1f);
            Assert.Null(Object.FindObjectOfType<IngameOptionsPanel>());

            // After a restart that keeps data, the far cell is active again and the gravity
            // button's marker is on.
            level = TestGame.Start(keepData: true).DataManager.MainGameLogic.LevelManager;
            TestGame.Run(0.5f);
            Assert.True(level.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(new Vector3(220f, 0f, 20f)).IsActive);
            UICamera.Notify(level.Player.PlayerUiController.GameScreenView.OptionsButton, "OnClick", null);
            Assert.True(Button(Object.FindObjectOfType<IngameOptionsPanel>(), "GravityButton/OnMarker").activeSelf);
        }

        [Fact]
        public void KillingFoxesFillsTheLevelBarAndAFullBarRaisesTheLevelAndGivesSkillPoints()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var screen = player.PlayerUiController.GameScreenView;
            var levelView = screen.StatsView.PlayerLevelView;
            TestGame.Run(0.1f);
            player.GlobalPlayer.InventoryController.PlayerInventory.AddItem("ammo_rifle", 30);
            TakeInHand(player, "ak47");
            // At the start the level label shows level 1 and there are 2 free points.
            Assert.Equal("等级. 1", levelView.CurrentLevelLabel.text);
            Assert.Equal("2", Button(screen.StatsView, "XpPointsWidget/Points").GetComponent<UILabel>().text);

            ShootAFox(player, -3f);
            // One fox fills half the bar and the level stays at 1.
            Assert.Equal(0.5f, levelView.LevelStateSprite.fillAmount);
            Assert.Equal("等级. 1", levelView.CurrentLevelLabel.text);

            // The first fox's body lies where the next fox would stand and stops the shots, so the player steps away from it.
            player.CachedTransform.position = TestGame.Ground(6f, 0f);
            ShootAFox(player, 3f);
            // The second fox fills the bar, which raises the level to 2, empties the bar and adds
            // a point: 2 becomes 3.
            Assert.Equal(0f, levelView.LevelStateSprite.fillAmount);
            Assert.Equal("等级. 2", levelView.CurrentLevelLabel.text);
            Assert.Equal("2", Button(screen.StatsView, "XpLevelWidget/Level").GetComponent<UILabel>().text);
            Assert.Equal("3", Button(screen.StatsView, "XpPointsWidget/Points").GetComponent<UILabel>().text);
            Assert.Equal(3, player.GlobalPlayer.PlayerSkillsController.FreeSkillPoints);
        }

        [Fact]
        public void ShopPurchaseIsRefusedAndTheMoneyStays()
        {
            var game = TestGame.Start();
            var screen = Player(game).PlayerUiController.GameScreenView;
            // With 40 money the purchase tap is refused, and both the stored amount and the HUD
            // label stay at 40.
            game.DataManager.ShopManager.GameMoney.AddMoney(40);

            Click(screen.StatsView, "MoneyAmountHudView/ShopButton");
            var shop = Object.FindObjectOfType<IngameShopPanel>();
            Click(shop, "PackList/money_pack_small");
            Assert.Equal(40, game.DataManager.ShopManager.GameMoney.GetMoneyAmount());
            Assert.Equal("40", screen.StatsView.MoneyAmountHudView.MoneyAmountLabel.text);

            Click(shop, "CloseButton");
            TestGame.Run(0.1f);
            Assert.Null(Object.FindObjectOfType<IngameShopPanel>());
        }

        [Fact]
        public void AfterDeathDialogClosesWithItsButton()
        {
            var player = Player(TestGame.Start());
            // 500 damage kills the player, and the after-death dialog is showing within 2 seconds.
            player.MakeDamage(500f);
            TestGame.Run(2f);
            var dialog = Object.FindObjectOfType<AfterDeathDialog>();
            Assert.True(dialog.IsShowing);

            Click(dialog, "CloseButton");
            TestGame.Run(0.1f);
            Assert.Null(Object.FindObjectOfType<AfterDeathDialog>());
        }
    }
}
