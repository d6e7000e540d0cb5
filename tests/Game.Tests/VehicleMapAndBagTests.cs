/*
 * Exercises vehicles, the global map and the death backpack inside a running game session. Each
 * test starts the game with TestGame.Start, advances time with TestGame.Run or EngineLoop.Step,
 * and drives the UI by sending events through UICamera.Notify to buttons found by child path under
 * a panel. Assertions check both the scene views and the model objects behind them. Tests that
 * call TestGame.Save and then restart with keepData check that state survives a reload. Most tests
 * end by checking that TestGame.Errors stayed empty.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.GlobalMapViewScripts;
using Controllers.World.Boats;
using Controllers.World.Spawn;
using Controllers.World.Technics;
using Models.FactoryManager;
using UI.GameUi.GameDialogs;
using UI.GameUi.GameInventory;
using UI.GameUi.GameWidgets;
using UI.GameUi.InteractiveItemDialogs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class VehicleMapAndBagTests
    {
        /// <summary>
        /// Looks the player up through the level manager on every call, so a test that restarts or
        /// changes scene gets the current player by calling again.
        /// </summary>
        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        /// <summary>
        /// Transform.Find accepts slash-separated paths such as "Root/CloseButton". If the child is
        /// missing, Find returns null and the .gameObject access throws, which fails the test at
        /// once.
        /// </summary>
        private static void Click(Component panel, string button)
        {
            UICamera.Notify(panel.transform.Find(button).gameObject, "OnClick", null);
        }

        /// <summary>
        /// Simulates a held button. OnPress true is sent, the game runs for the given seconds so
        /// that per-frame handlers see the button down, and then OnPress false releases it.
        /// </summary>
        private static void Hold(Component panel, string button, float seconds)
        {
            var go = panel.transform.Find(button).gameObject;
            UICamera.Notify(go, "OnPress", true);
            TestGame.Run(seconds);
            UICamera.Notify(go, "OnPress", false);
        }

        [Fact]
        public void VehiclesAppearAtSavedPositionsTheNearestIsFoundAndAFlippedCarIsSetUpright()
        {
            var game = TestGame.Start();
            // A short run lets the spawn controller place the scene vehicles before they are
            // looked up.
            TestGame.Run(0.2f);
            var level = game.DataManager.MainGameLogic.LevelManager;
            var car = Object.FindObjectOfType<SceneCarViewController>();
            // On a fresh start the car stands on the ground at (6, 4).
            Assert.Equal(TestGame.Ground(6f, 4f), car.CachedTransform.position);
            Assert.NotNull(Object.FindObjectOfType<SceneBoatViewController>());
            // The nearest-vehicle search from the player's position must pick the car, even though
            // a boat also exists in the scene.
            Assert.Same(car, level.SceneVehiclesSpawnController.FindNearestToPlayerVehicle(level.Player.CachedTransform.position));

            // The car is moved and a frame is run before saving, so that the new position reaches
            // the save. After the restart the reloaded car must appear at (20, 8), not at the
            // default spot.
            car.CachedTransform.position = TestGame.Ground(20f, 8f);
            TestGame.Run(0.1f);
            TestGame.Save(game);
            game = TestGame.Start(keepData: true);
            TestGame.Run(0.2f);
            car = Object.FindObjectOfType<SceneCarViewController>();
            Assert.Equal(TestGame.Ground(20f, 8f), car.CachedTransform.position);

            // A 180 degree roll about z turns the car upside down. Using a flipped car rights it:
            // afterwards its up vector points almost straight up and the player does not enter it.
            car.CachedTransform.localEulerAngles = new Vector3(0f, 0f, 180f);
            car.Use(Player(game));
            Assert.True(car.CachedTransform.up.y > 0.99f);
            Assert.Null(Player(game).WorldInteractionController.CarViewController);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void CarIsEnteredDrivenLitFuelledAndGotOutOf()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var screen = player.PlayerUiController.GameScreenView;
            var car = Object.FindObjectOfType<SceneCarViewController>();
            var model = car.GetGlobalModel();

            // Using the car puts the player in the seat by parenting the player to
            // PlayerPlaceInCar, starts the engine and switches the HUD to car mode.
            car.Use(player);
            Assert.Same(car.PlayerPlaceInCar.transform, player.CachedTransform.parent);
            Assert.True(model.EngineController.IsWorking);
            Assert.Equal("HUD_Car", screen.ScreenMode);

            // Two seconds of throttle must give a speed between 30 and 40. Three seconds of
            // braking follow, and the car must then stand 10 to 100 units along +z from the
            // origin.
            Hold(screen.CarControlPanel, "ThrottleButton", 2f);
            Assert.InRange(model.CurrentSpeed, 30f, 40f);
            Hold(screen.CarControlPanel, "BrakeButton", 3f);
            Assert.InRange(car.CachedTransform.position.z, 10f, 100f);
            // The model's LocalPosition follows the transform exactly after driving, which is what
            // a save would record.
            Assert.Equal(car.CachedTransform.position, model.LocalPosition);

            Click(screen.CarControlPanel, "HeadlightsButton");
            // The headlights button switches the controller on and enables every light it holds.
            Assert.True(car.Headlights.IsOn && car.Headlights.Lights.All(light => light.enabled));

            player.GlobalPlayer.InventoryController.PlayerInventory.AddItem("gasoline_cell", 10);
            // The fuel button opens FuelCarDialog, and its Fill button moves gasoline cells from
            // the player's inventory into the tank's fuel slot. The two checks below pin the
            // resulting amounts on both sides.
            Click(screen.CarControlPanel, "FuelButton");
            Click(Object.FindObjectOfType<FuelCarDialog>(), "FillButton");
            Assert.Equal(10, model.GasTank.FuelSlot.HasItemAmount("gasoline_cell"));
            Assert.Equal(5, player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("gasoline_cell"));

            // Exiting undoes what Use did: the player is unparented and placed at ExitPoint, the
            // engine stops and the HUD returns to simple mode.
            Click(screen.CarControlPanel, "ExitButton");
            Assert.Null(player.CachedTransform.parent);
            Assert.Equal(car.ExitPoint.transform.position, player.CachedTransform.position);
            Assert.False(model.EngineController.IsWorking);
            Assert.Equal("HUD_Simple", screen.ScreenMode);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void CarHoodRepairsAndPaintsAndTheTrunkOpensItsStorage()
        {
            var player = Player(TestGame.Start());
            var car = Object.FindObjectOfType<SceneCarViewController>();
            var body = car.GetGlobalModel().BodyController;

            // Using the hood opens CarConditionPanel. Refresh builds its slot views, so their
            // Amount labels can be collected for the check at the end.
            car.HoodController.Use(player);
            var hoodPanel = Object.FindObjectOfType<CarConditionPanel>();
            hoodPanel.Refresh();
            var amounts = hoodPanel.GetComponentsInChildren<ItemHolderSlotViewController>().Select(slot => slot.transform.Find("Amount").GetComponent<UILabel>()).ToArray();
            var bodyWidget = Object.FindObjectOfType<UiVehicleBodyConditionWidget>();
            // Placing three body parts updates the condition widget's slot label to "3".
            body.RepairPartsSlot.PlaceItem(ItemHolderFactory.GetItem("car_body_part", 3), true);
            Assert.Equal("3", bodyWidget.ItemSlotView.transform.Find("Amount").GetComponent<UILabel>().text);
            // Repair brings the condition to 100 and consumes parts: 3 go in and 1 remains, so
            // this repair uses two.
            Click(bodyWidget, "RepairButton");
            Assert.Equal(100f, body.Condition);
            Assert.Equal("100 %", bodyWidget.ConditionLabel.text);
            Assert.Equal(1, body.RepairPartsSlot.HasItemAmount("car_body_part"));

            // Painting with paint_blue sets the model colour to (0.1, 0.2, 0.8, 1), and the view
            // applies it to the first material of the Body mesh.
            body.PaintSlot.PlaceItem(ItemHolderFactory.GetItem("paint_blue", 1), true);
            Click(Object.FindObjectOfType<UiVehicleBodyColorWidget>(), "PaintButton");
            var paint = new Color(0.1f, 0.2f, 0.8f, 1f);
            Assert.Equal(paint, body.BodyColor);
            Assert.Equal(paint, car.transform.Find("Body").GetComponent<MeshRenderer>().materials[0].color);

            // Using the trunk opens InventoryBoxPanel in place of the hood panel. Writing into
            // Slots[0] directly raises no change event, so NotifyChanged is called so that the
            // panel shows the 4 wood.
            car.TrunkView.Use(player);
            car.GetGlobalModel().TrunkController.GetInventory().Slots[0] = ItemHolderFactory.GetItem("wood", 4);
            car.GetGlobalModel().TrunkController.GetInventory().NotifyChanged();
            var trunkPanel = Object.FindObjectOfType<InventoryBoxPanel>();
            Assert.Contains(trunkPanel.GetComponentsInChildren<ItemHolderSlotViewController>(), slot => slot.ItemHolder.Amount == 4);

            // The closed hood panel's widgets, refreshed twice while it showed, follow the car's slots no more.
            TestGame.Run(0.1f);
            var shown = amounts.Select(label => label.text).ToArray();
            // Every slot the hood panel showed gets 7 items, a count none of its labels held
            // before. Any label still bound to the car would therefore change and fail the
            // comparison.
            car.GetGlobalModel().EngineController.OilPlacer.TechPartSlot.PlaceItem(ItemHolderFactory.GetItem("wood", 7), true);
            car.GetGlobalModel().GasTank.FuelSlot.PlaceItem(ItemHolderFactory.GetItem("gasoline_cell", 7), true);
            body.RepairPartsSlot.PlaceItem(ItemHolderFactory.GetItem("car_body_part", 7), true);
            body.PaintSlot.PlaceItem(ItemHolderFactory.GetItem("paint_blue", 7), true);
            Assert.Equal(shown, amounts.Select(label => label.text));
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void BoatIsEnteredDrivenByTheThrottleAndLeftAtItsExitPoint()
        {
            var player = Player(TestGame.Start());
            var screen = player.PlayerUiController.GameScreenView;
            var boat = Object.FindObjectOfType<SceneBoatViewController>();

            // Only the x coordinate is recorded, because the throttle moves the boat along +x.
            float start = boat.transform.position.x;
            boat.Use(player);
            Assert.Equal("HUD_Boat", screen.ScreenMode);
            // One second of throttle moves the boat 7 to 9 units. The model's LocalPosition must
            // match the transform afterwards.
            Hold(screen.BoatControlPanel, "ThrottleButton", 1f);
            Assert.InRange(boat.transform.position.x - start, 7f, 9f);
            Assert.Equal(boat.transform.position, boat.GetGlobalModel().LocalPosition);

            // Exiting places the player at the boat's ExitPoint and restores the simple HUD.
            Click(screen.BoatControlPanel, "ExitButton");
            Assert.Equal(boat.ExitPoint.transform.position, player.CachedTransform.position);
            Assert.Equal("HUD_Simple", screen.ScreenMode);
        }

        [Fact]
        public void MapOpensAtTheEdgeShowsTheWorldClosesAndTravels()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var world = game.DataManager.MainGameLogic.GlobalWorldController;
            var screen = player.PlayerUiController.GameScreenView;
            var car = world.EntityManager.TransportManager.Vehicles[0];

            // The player is moved and a frame is run first, so that the map shows the player's
            // current position.
            player.CachedTransform.position = TestGame.Ground(10f, 10f);
            TestGame.Run(0.1f);
            // Opening the map places the player marker at once. The same position is checked again
            // after a frame, so it must not shift as the map finishes opening.
            player.InputController.InputPlayerBinder.MapButtonClicked(null);
            Assert.Equal(new Vector3(1f, -691f, 1f), Object.FindObjectOfType<GlobalMapPlayerView>().transform.position);
            TestGame.Run(0.1f);
            Assert.Equal("HUD_Map", screen.ScreenMode);
            Assert.True(world.GlobalMapView.MapRoot.activeSelf);
            // The vehicle marker sits where ToGlobalMapPosition maps the model's local position
            // and place. The scene also shows exactly one place icon.
            Assert.Equal(world.GlobalMapView.ToGlobalMapPosition(car.LocalPosition, car.CurrentPlaceOnGlobalMap),
                Object.FindObjectsOfType<GlobalMapVehicleView>().First().transform.position);
            Assert.Equal(new Vector3(1f, -691f, 1f), Object.FindObjectOfType<GlobalMapPlayerView>().transform.position);
            Assert.Single(Object.FindObjectsOfType<GlobalMapPlaceIconView>());

            // The close button sits under Root in the map panel. Closing hides MapRoot and
            // restores the simple HUD.
            Click(screen.MapPanel, "Root/CloseButton");
            Assert.Equal("HUD_Simple", screen.ScreenMode);
            Assert.False(world.GlobalMapView.MapRoot.activeSelf);

            player.InputController.InputPlayerBinder.MapButtonClicked(null);
            // The view is centred on the Islet place. A touch that begins and ends at the screen
            // centre then taps whatever lies under the centre.
            var islet = world.GlobalMapView.GetCurrentMapPlaceViews().First(view => view.GetDataModel().PlaceData.SceneName == "Islet");
            world.GlobalMapView.TapController.LookAtPoint(islet.transform.position);
            var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Input.SetTouches(new Touch { fingerId = 1, position = center, phase = TouchPhase.Began });
            TestGame.Run(0.05f);
            Input.SetTouches(new Touch { fingerId = 1, position = center, phase = TouchPhase.Ended });
            TestGame.Run(0.05f);
            // Calling SetTouches with no touches clears the input, so later frames see no finger.
            // The 0.2 s run then lets the travel finish.
            Input.SetTouches();
            TestGame.Run(0.2f);

            var level = game.DataManager.MainGameLogic.LevelManager;
            // After travel the Islet scene is loaded, the player stands at (5, 5), no car exists
            // there and the map is closed.
            Assert.Equal("Islet", level.SelectedScene.SceneName);
            Assert.Equal(TestGame.Ground(5f, 5f), level.Player.CachedTransform.position);
            Assert.Null(Object.FindObjectOfType<SceneCarViewController>());
            Assert.False(world.GlobalMapView.MapRoot.activeSelf);

            // Placing the player at x 999.8 and running frames opens the map without any button
            // press.
            level.Player.CachedTransform.position = new Vector3(999.8f, 0f, 0f);
            TestGame.Run(0.2f);
            Assert.True(world.GlobalMapView.MapRoot.activeSelf);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void BackpackKeepsTheItemsAtDeathGivesThemBackAndExpires()
        {
            var game = TestGame.Start();
            var player = Player(game);
            var world = game.DataManager.MainGameLogic.GlobalWorldController;
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;

            // The player is moved away from the start first, so the bag's position can be told
            // apart from the spawn point.
            player.CachedTransform.position = TestGame.Ground(30f, 30f);
            TestGame.Run(0.1f);
            // Damage of 500 is expected to be lethal: afterwards exactly one player bag exists,
            // lying where the player stood.
            player.MakeDamage(500f);
            var bag = world.EntityManager.BackpacksManager.PlayerBags.Single();
            var bagView = Object.FindObjectOfType<BackpackSceneView>();
            Assert.Equal(TestGame.Ground(30f, 30f), bagView.transform.position);
            // The map's backpack marker is looked up with includeInactive true, because MapRoot is
            // hidden while the map is closed.
            Assert.Equal(world.GlobalMapView.ToGlobalMapPosition(bag.LocalPosition, bag.CurrentPlaceOnGlobalMap),
                world.GlobalMapView.MapRoot.GetComponentInChildren<GlobalMapBackpackView>(true).transform.position);
            // The player's wood went into the bag, so none is left in the inventory.
            Assert.Equal(0, inventory.GetAmountResourceByName("wood"));

            TestGame.Run(2f);
            // Picking the bag up returns all 10 wood and removes the bag from both the manager and
            // the scene.
            bagView.Use(player);
            TestGame.Run(0.1f);
            Assert.Equal(10, inventory.GetAmountResourceByName("wood"));
            Assert.Empty(world.EntityManager.BackpacksManager.PlayerBags);
            Assert.Null(Object.FindObjectOfType<BackpackSceneView>());

            player.MakeDamage(500f);
            bag = world.EntityManager.BackpacksManager.PlayerBags.Single();
            // The second bag's wait is split across a restart: one 1800 second step before saving
            // and another after reloading. The bag must be gone after the second step.
            TestGame.Run(2f);
            EngineLoop.Step(1800f);
            TestGame.Save(game);
            world = TestGame.Start(keepData: true).DataManager.MainGameLogic.GlobalWorldController;
            bag = world.EntityManager.BackpacksManager.PlayerBags.First();
            EngineLoop.Step(1800f);

            Assert.DoesNotContain(bag, world.EntityManager.BackpacksManager.PlayerBags);
            // The map must keep one backpack marker for each bag that remains, so an expired bag
            // leaves no stale marker.
            Assert.Equal(world.EntityManager.BackpacksManager.PlayerBags.Count,
                world.GlobalMapView.MapRoot.GetComponentsInChildren<GlobalMapBackpackView>(true).Length);
        }
    }
}
