/*
 * Checks that being inside a vehicle, a repaired and painted car, and travel from a boat all
 * survive a restart or scene change. Each test drives the game through UI clicks and simulated
 * touches. Click sends OnClick to a given object directly, and Touch holds one finger in a given
 * phase for 0.1 s so that each phase is seen by at least one frame. OpenCarHood reaches the hood
 * the same way before and after a restart, so the condition panel can be compared across sessions.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Boats;
using Controllers.World.Technics;
using UI.GameUi.GameInventory;
using UI.GameUi.GameWidgets;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class VehicleSaveAndTravelTests
    {
        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        private static void Click(GameObject button)
        {
            // Unlike the path-based helper in the other test class, this takes the button object
            // itself, usually from a widget field.
            UICamera.Notify(button, "OnClick", null);
        }

        private static void Touch(Vector2 position, TouchPhase phase)
        {
            // Every touch uses fingerId 1, so successive calls read as the same finger moving
            // through its phases.
            Input.SetTouches(new Touch { fingerId = 1, position = position, phase = phase });
            TestGame.Run(0.1f);
        }

        /// <summary>
        /// Stands the player behind the car, facing its hood, looks down at it and taps the use
        /// button; the car condition panel opens.
        /// </summary>
        private static void OpenCarHood(PlayerViewController player, SceneCarViewController car)
        {
            player.CachedTransform.eulerAngles = new Vector3(0f, 180f, 0f);
            TestGame.UseInFront(player, car.HoodController, 85f);
        }

        [Fact]
        public void GameClosedInsideTheCarStartsAgainWithThePlayerInTheCar()
        {
            var game = TestGame.Start();
            Object.FindObjectOfType<SceneCarViewController>().Use(Player(game));
            TestGame.Run(0.1f);
            // The session ends through EngineLoop.Quit rather than TestGame.Save. The in-car state
            // must therefore be kept by the game's own quit path.
            EngineLoop.Quit();

            var player = Player(TestGame.Start(keepData: true));
            // After the restart the player is back in the same car and the car HUD is shown.
            Assert.Same(Object.FindObjectOfType<SceneCarViewController>(), player.WorldInteractionController.CarViewController);
            Assert.Equal("HUD_Car", player.PlayerUiController.GameScreenView.ScreenMode);
        }

        [Fact]
        public void RepairedAndPaintedCarKeepsItsConditionColourAndPartsAfterARestart()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            // Three body parts and one paint are added, so the repair and the paint job below each
            // have material to use.
            inventory.AddItem("car_body_part", 3);
            inventory.AddItem("paint_blue", 1);

            OpenCarHood(player, Object.FindObjectOfType<SceneCarViewController>());
            var mine = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.GetComponentsInChildren<ItemHolderSlotViewController>();
            var conditionWidget = Object.FindObjectOfType<UiVehicleBodyConditionWidget>();
            var colorWidget = Object.FindObjectOfType<UiVehicleBodyColorWidget>();
            // Tapping an inventory slot and then a widget slot moves that item into the widget.
            // Indices 3 and 4 depend on the order in which the added items fill the inventory
            // panel.
            Click(mine[3].gameObject);
            Click(conditionWidget.ItemSlotView.gameObject);
            Click(conditionWidget.RepairButton);
            Click(mine[4].gameObject);
            Click(colorWidget.PaintItemSlotView.gameObject);
            Click(colorWidget.PaintButton);
            Assert.Equal("100 %", conditionWidget.ConditionLabel.text);

            TestGame.Save(game);
            game = TestGame.Start(keepData: true);
            TestGame.Run(0.2f);
            player = Player(game);
            var car = Object.FindObjectOfType<SceneCarViewController>();
            var blue = new Color(0.1f, 0.2f, 0.8f, 1f);
            // After the restart the body material is blue before the hood is opened, so the colour
            // comes from the load itself.
            Assert.Equal(blue, car.transform.Find("Body").GetComponent<MeshRenderer>().materials[0].color);
            OpenCarHood(player, car);
            conditionWidget = Object.FindObjectOfType<UiVehicleBodyConditionWidget>();
            Assert.Equal("100 %", conditionWidget.ConditionLabel.text);
            // The slot shows "1" because the repair used two of the three parts and the leftover
            // part was saved.
            Assert.Equal("1", conditionWidget.ItemSlotView.transform.Find("Amount").GetComponent<UILabel>().text);
            Assert.Equal(blue, Object.FindObjectOfType<UiVehicleBodyColorWidget>().PaintColorSprite.color);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void TravelFromInsideTheBoatLeavesThePlayerWalkingInTheOtherScene()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var world = game.DataManager.MainGameLogic.GlobalWorldController;
            var boat = Object.FindObjectOfType<SceneBoatViewController>();
            boat.Use(player);

            // The map is opened from the boat's own map button, so the travel starts while the
            // player is inside the boat.
            Click(player.PlayerUiController.GameScreenView.MapButtons.InBoatMapButton);
            var islet = world.GlobalMapView.GetCurrentMapPlaceViews().First(view => view.GetDataModel().PlaceData.SceneName == "Islet");
            world.GlobalMapView.TapController.LookAtPoint(islet.transform.position);
            var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Touch(center, TouchPhase.Began);
            Touch(center, TouchPhase.Ended);
            Input.SetTouches();
            TestGame.Run(0.2f);

            // The player is looked up again, because travel loads another scene.
            player = Player(game);
            Assert.Equal("Islet", game.DataManager.MainGameLogic.LevelManager.SelectedScene.SceneName);
            // Travel takes the player out of the boat and stops the boat's engine.
            Assert.False(player.GlobalPlayer.PlayerStatsController.IsInsideVehicle);
            Assert.False(boat.GetGlobalModel().BoatEngine.IsWorking);
            var start = player.CachedTransform.position;
            // A finger pressed at (300, 300) and dragged 100 px up brings up the virtual joystick.
            // The finger stays held in the Moved phase through the one-second run, so the player
            // must walk more than 3 units along +z.
            Touch(new Vector2(300f, 300f), TouchPhase.Began);
            Touch(new Vector2(300f, 400f), TouchPhase.Moved);
            Assert.True(player.PlayerUiController.GameScreenView.UiJoystickController.gameObject.activeSelf);
            TestGame.Run(1f);
            Input.SetTouches();
            Assert.True(player.CachedTransform.position.z - start.z > 3f);
            Assert.Empty(TestGame.Errors);
        }
    }
}
