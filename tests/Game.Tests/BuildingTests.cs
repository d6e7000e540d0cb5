/*
 * Integration tests for building through the player's simulated input and through the construction
 * managers. Hold adds an item to the inventory and uses its slot. Place aims the view from a point
 * three units behind the origin and presses the place button. The tests check where pieces snap on
 * placers, which placements are refused, and how the ground-item preview colours, turns and snaps.
 * They also cover the gravity setting, carrying a placed box, no-build zones and the sample
 * houses. The persistence tests call TestGame.Save and then TestGame.Start(keepData: true), then
 * compare the restored world with what was placed.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.World;
using Models.FactoryManager;
using Models.Interactive;
using Models.MapConstructions;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    public class BuildingTests
    {
        /// <summary>
        /// Counts every message delivered on the topics it is subscribed to.
        /// </summary>
        private class RestoreCounter : ISubscriber
        {
            public int Count;
            public void ReceiveMessage(BaseEventBusMessage message) { Count++; }
        }

        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        private static PlayerConstructionsManager Constructions(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager;
        }

        /// <summary>
        /// Returns the inventory's amount of the named resource, which is how the tests see whether
        /// a placement used up an item.
        /// </summary>
        private static int Count(PlayerViewController player, string item)
        {
            return player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(item);
        }

        /// <summary>
        /// Takes the item in hand from the inventory, as a tap on its quick slot.
        /// </summary>
        private static void Hold(PlayerViewController player, string item, int amount = 1)
        {
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            inventory.AddItem(item, amount);
            // The item must be added first, because First throws when no slot holds an item whose
            // first name matches.
            player.UseItem(inventory.Slots.First(slot => slot.Item.Names[0] == item));
        }

        private static void Place(PlayerViewController player, Vector3 target)
        {
            // TestGame.Ground(x, z) gives the ground point at x, z; a third argument lifts the
            // point that far above the ground, as the gravity test shows.
            TestGame.LookAt(player, TestGame.Ground(0f, -3f), target);
            player.InputController.InputPlayerBinder.PlaceButtonClicked(null);
        }

        [Fact]
        public void PiecesGoOnTheGroundAndOnPlacersThatTakeTheirType()
        {
            var player = Player(TestGame.Start());
            TestGame.Run(1.1f);

            Hold(player, "brick_wall");
            Place(player, TestGame.Ground(0f, 0f));
            // A wall cannot stand on bare ground, so nothing is built and the HUD stays in
            // construction mode.
            Assert.Empty(Object.FindObjectsOfType<ConstructionObject>());
            Assert.Equal("HUD_Construction", player.PlayerUiController.GameScreenView.ScreenMode);

            Hold(player, "brick_foundation");
            Place(player, TestGame.Ground(0f, 0f));
            var foundation = Object.FindObjectOfType<ConstructionObject>();
            Assert.Equal(0f, Vector3.Distance(TestGame.Ground(0f, 0f), foundation.transform.position), 3);
            // Hold added one foundation and placing it used that one up, leaving zero.
            Assert.Equal(0, Count(player, "brick_foundation"));

            Hold(player, "brick_wall");
            // Aiming two units up at the foundation's edge snaps the wall into placer 4, whose
            // position is at height 0.5.
            Place(player, TestGame.Ground(0f, -1.5f, 2f));
            var wall = foundation.PartPlacers[4].PlacedObject;
            Assert.Equal(0f, Vector3.Distance(TestGame.Ground(0f, -1.5f, 0.5f), wall.transform.position), 3);
            // The refused wall from earlier stayed in the inventory, and one more was added here.
            // Placing one leaves 2 − 1 = 1.
            Assert.Equal(1, Count(player, "brick_wall"));

            Hold(player, "wood_roof_edge");
            Place(player, TestGame.Ground(0f, 0f, 3.6f));
            Assert.Equal("wood_roof_edge", wall.PartPlacers[2].PlacedObject.BaseItem.Names[0]);
            Hold(player, "wood_ceiling");
            Place(player, TestGame.Ground(0f, -1.5f, 4f));
            Assert.Equal("wood_ceiling", wall.GetObjectInPlacerType("ceiling").BaseItem.Names[0]);

            Hold(player, "wood_window");
            Place(player, TestGame.Ground(-0.75f, -1.3f, 2f));
            // A window does not fit the wall's first custom placer, so the placer stays empty. A
            // picture aimed at the same spot is accepted.
            Assert.Null(wall.CustomPartsPlacers[0].PlacedObject);
            Hold(player, "wall_picture_1");
            Place(player, TestGame.Ground(-0.75f, -1.3f, 2f));
            Assert.Equal("wall_picture_1", wall.CustomPartsPlacers[0].PlacedObject.BaseItem.Names[0]);
            Hold(player, "fuel_tank");
            Place(player, TestGame.Ground(-0.75f, 0.75f, 0.8f));
            // The fuel tank goes into the foundation's own custom placer and records the
            // foundation as its parent.
            Assert.Same(foundation, foundation.CustomPartsPlacers[0].PlacedObject.Parent);
            // Four pieces: the foundation, the wall, the roof edge and the ceiling. The two custom
            // objects are the picture and the fuel tank.
            Assert.Equal(4, Object.FindObjectsOfType<ConstructionObject>().Length);
            Assert.Equal(2, Object.FindObjectsOfType<ConstructionCustomObject>().Length);
        }

        [Fact]
        public void ConstructionsAndGroundItemsStandAgainAfterALoad()
        {
            var game = TestGame.Start();
            var manager = Constructions(game).ConstructionManager;
            var template = new GameObject("Template");
            template.transform.position = TestGame.Ground(6f, 6f);
            // The pieces are placed straight through the managers, without input. The wall goes
            // into placer 5 turned 180 degrees, and the door goes into the wall's first custom
            // placer.
            var foundation = manager.PlaceConstructionObjectFromTemplate(template, ItemBasePool.GetItem("wood_foundation"));
            var wall = manager.PlaceConstructionObjectOnSelectedPlacer(foundation.PartPlacers[5], ItemBasePool.GetItem("wood_wall_door"), 180f);
            wall.CustomPartsPlacers[0].MainObject.PlaceCustomObject(ItemBasePool.GetItem("wood_door"), wall.CustomPartsPlacers[0]);
            var groundItems = Constructions(game).GroundPlacedItemsManager;
            var box = ItemBasePool.GetItem("wooden_box");
            groundItems.PlaceGroundPlacedObjectFromTemplate(box, TestGame.Ground(2f, 3f), new Vector3(0f, 30f, 0f));
            // This second box is not at a ground point. After the load it is not among the placed
            // items, and the test expects a wooden box in the inventory instead.
            groundItems.PlaceGroundPlacedObjectFromTemplate(box, new Vector3(2f, -1f, 5f), Vector3.zero);
            TestGame.Save(game);

            var counter = new RestoreCounter();
            // The subscription covers only the restart, so the count holds exactly the restores
            // done by that load.
            EventBus.Instance.Subscribe(Topic.ConstructionRestoreFinished, counter);
            game = TestGame.Start(keepData: true);
            EventBus.Instance.Unsubscribe(Topic.ConstructionRestoreFinished, counter);

            Assert.Equal(1, counter.Count);
            // Single throws unless exactly one piece has no parent placer; that piece is the
            // restored foundation.
            foundation = Object.FindObjectsOfType<ConstructionObject>().Single(piece => piece.ParentPlacer == null);
            Assert.Equal(TestGame.Ground(6f, 6f), foundation.transform.position);
            wall = foundation.PartPlacers[5].PlacedObject;
            Assert.Equal("wood_wall_door", wall.BaseItem.Names[0]);
            // An occupied placer is expected to have its collider disabled after the restore.
            Assert.False(foundation.PartPlacers[5].Collider.enabled);
            Assert.Equal("wood_door", wall.CustomPartsPlacers[0].PlacedObject.BaseItem.Names[0]);
            var placed = Constructions(game).GroundPlacedItemsManager.PlacedItems.Keys.Single();
            Assert.Equal(TestGame.Ground(2f, 3f), placed.CachedTransform.position);
            // The 30 degree turn given at placement must survive the save and load.
            Assert.Equal(30f, placed.CachedTransform.eulerAngles.y, 3);
            Assert.Equal(1, Count(Player(game), "wooden_box"));
        }

        [Fact]
        public void PreviewFollowsTheViewShowsTheSlopeTurnsAndSnapsToTheGrid()
        {
            var game = TestGame.Start();
            var player = Player(game);
            Hold(player, "wooden_box");
            // Holding a ground item switches the HUD to ground placement and creates the preview
            // that follows the view.
            Assert.Equal("HUD_Groundplaced", player.PlayerUiController.GameScreenView.ScreenMode);
            var preview = Object.FindObjectOfType<GroundPlacementRuntimePlaceSelector>();

            TestGame.LookAt(player, TestGame.Ground(0f, 0f), TestGame.Ground(0.5f, 2f));
            Assert.True((preview.transform.position - TestGame.Ground(0.5f, 2f)).magnitude < 0.01f);
            Assert.True(preview.CanPlaceHere());
            // A free spot tints the preview green; the blocked spot below tints it red. Both use
            // alpha 0.7.
            Assert.Equal(new Color(0.1f, 0.8f, 0.1f, 0.7f), preview.TemplateMaterial.color);
            player.InputController.InputPlayerBinder.RotateButtonClicked(null);
            TestGame.Run(0.1f);
            // One press of the rotate button turns the preview by 15 degrees.
            Assert.Equal(15f, preview.transform.eulerAngles.y, 3);

            var rock = new GameObject("Rock").AddComponent<BoxCollider>();
            rock.size = new Vector3(4f, 4f, 1f);
            // The 4 × 4 × 1 box raised 1.6 units stands in the aimed spot, so the preview reports
            // that it cannot be placed there.
            rock.transform.position = TestGame.Ground(0f, 2f, 1.6f);
            TestGame.LookAt(player, TestGame.Ground(0f, 0f), TestGame.Ground(0f, 1.5f, 1.6f));
            Assert.False(preview.CanPlaceHere());
            Assert.Equal(new Color(0.8f, 0.1f, 0.1f, 0.7f), preview.TemplateMaterial.color);
            // DestroyImmediate removes the rock at once, so it cannot block the grid checks that
            // follow.
            Object.DestroyImmediate(rock.gameObject);

            var template = new GameObject("Template");
            template.transform.position = TestGame.Ground(0.03f, 3.07f);
            Constructions(game).ConstructionManager.PlaceConstructionObjectFromTemplate(template, ItemBasePool.GetItem("wood_foundation"));
            TestGame.LookAt(player, TestGame.Ground(0f, 2.2f), TestGame.Ground(0.86f, 3.2f, 0.5f));
            // Near a foundation at x = 0.03 the preview snaps to a 0.1 grid that starts there. For
            // example, x = 0.83 gives gridX = 8.0, a whole number.
            float gridX = (preview.transform.position.x - 0.03f) / 0.1f;
            Assert.Equal(Mathf.Round(gridX), gridX, 3);
            player.InputController.InputPlayerBinder.GridButtonClicked(null);
            TestGame.Run(0.1f);
            // After the grid button is pressed, the preview follows the aim to x = 0.86 with no
            // snapping.
            Assert.Equal(0.86f, preview.transform.position.x, 3);
        }

        [Fact]
        public void GroundItemsFallOrStayAsTheGravitySettingSays()
        {
            var groundItems = Constructions(TestGame.Start()).GroundPlacedItemsManager;
            var box = groundItems.PlaceGroundPlacedObjectFromTemplate(ItemBasePool.GetItem("wooden_box"), TestGame.Ground(0f, 5f, 2f), Vector3.zero);
            TestGame.Run(1f);
            // With gravity off, a box placed two units above the ground stays in the air.
            Assert.Equal(TestGame.Ground(0f, 5f, 2f), box.CachedTransform.position);

            groundItems.ApplyGravitySetting(true);
            var placedAfter = groundItems.PlaceGroundPlacedObjectFromTemplate(ItemBasePool.GetItem("wooden_box"), TestGame.Ground(3f, 5f, 2f), Vector3.zero);
            TestGame.Run(1f);
            Assert.Equal(TestGame.Ground(0f, 5f).y, box.CachedTransform.position.y, 3);
            // Turning gravity on drops both the box already placed and the one placed afterwards
            // to ground height.
            Assert.Equal(TestGame.Ground(3f, 5f).y, placedAfter.CachedTransform.position.y, 3);

            groundItems.ApplyGravitySetting(false);
            box.CachedTransform.position = TestGame.Ground(0f, 5f, 2f);
            TestGame.Run(1f);
            // After gravity is switched off again, the box put back two units up stays there.
            Assert.Equal(TestGame.Ground(0f, 5f, 2f), box.CachedTransform.position);
        }

        [Fact]
        public void LongTapCarriesAPlacedBoxAndTheUseButtonSetsItDownWhereThePlayerWalked()
        {
            var game = TestGame.Start();
            var player = Player(game);
            TestGame.Run(1.1f);
            Hold(player, "wooden_box");
            Place(player, TestGame.Ground(0f, 0f));
            TestGame.Run(0.1f);
            var box = Constructions(game).GroundPlacedItemsManager.PlacedItems.Keys.Single();

            TestGame.LookAt(player, TestGame.Ground(0f, -2f), box.GetComponent<Collider>().bounds.center);
            // Holding the use button for 1.2 s while looking at the box picks it up.
            player.InputController.InputPlayerBinder.UseButtonPressed(null, true);
            TestGame.Run(1.2f);
            player.InputController.InputPlayerBinder.UseButtonPressed(null, false);
            // Movement is unlocked here so that the walk can take place.
            player.LockMovement(false);
            TestGame.Walk(2f);
            // The box moved with the player, which shows it is being carried.
            Assert.True(box.CachedTransform.position.z > 3f);
            player.InputController.InputPlayerBinder.UseButtonPressed(null, true);
            TestGame.Run(0.1f);
            player.InputController.InputPlayerBinder.UseButtonPressed(null, false);
            TestGame.Run(0.5f);
            var placed = box.CachedTransform.position;
            // A short press sets the box down. Half a second later it rests on the ground at its
            // own x and z.
            Assert.Equal(TestGame.Ground(placed.x, placed.z), placed);
            player.CachedTransform.eulerAngles = new Vector3(0f, 180f, 0f);
            TestGame.Walk(1f);
            // Walking away must leave the box where it was set down.
            Assert.Equal(placed, box.CachedTransform.position);
            TestGame.Save(game);

            game = TestGame.Start(keepData: true);
            // The carried and re-placed position must be the one restored after the load, with no
            // errors logged.
            Assert.Equal(placed, Constructions(game).GroundPlacedItemsManager.PlacedItems.Keys.Single().CachedTransform.position);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void NoBuildZoneHidesItsMeshRefusesBuildingAndShowsTheMarker()
        {
            var game = TestGame.Start();
            var zone = new GameObject("NoConstructionZone");
            zone.transform.position = TestGame.Ground(0f, 0f);
            var mesh = zone.AddComponent<MeshRenderer>();
            zone.AddComponent<BoxCollider>().size = new Vector3(20f, 10f, 20f);
            // Adding the zone controller hides the zone's mesh at once, as the next assertion
            // shows.
            zone.AddComponent<NoConstructionZoneController>();
            Assert.False(mesh.enabled);
            // The level is loaded again after the zone exists, and the player is read only after
            // this load.
            game.DataManager.MainGameLogic.LoadLevel(game.DataManager.MainGameLogic.LevelManager.SelectedScene);
            var player = Player(game);
            TestGame.Run(1.1f);

            // The player stands at the origin inside the 20 × 10 × 20 zone, so building is off and
            // the no-construction marker is shown.
            Assert.False(player.WorldInteractionController.CanBuild);
            Assert.True(player.PlayerUiController.GameScreenView.NoConstructionGo.activeSelf);
            Hold(player, "brick_foundation");
            Place(player, TestGame.Ground(0f, 0f));
            Assert.Empty(Object.FindObjectsOfType<ConstructionObject>());
            // The refused foundation is not used up, so the one added by Hold is still there.
            Assert.Equal(1, Count(player, "brick_foundation"));
        }

        [Fact]
        public void SampleHousesAreBuiltPieceByPiece()
        {
            TestGame.Start();
            // StartTest is expected to finish building the whole sample set within this call,
            // since the counts are checked right after it with no time run.
            new GameObject("TestBuilding").AddComponent<TestBuildingManager>().StartTest();

            var pieces = Object.FindObjectsOfType<ConstructionObject>();
            Assert.Equal(146, pieces.Length);
            Assert.Equal(31, Object.FindObjectsOfType<ConstructionCustomObject>().Length);
            var grounded = pieces.Where(piece => piece.ParentPlacer == null).Select(piece => piece.transform.position);
            // Assert.Equal compares the sequences in order, so the three foundations must come
            // back in exactly this order.
            Assert.Equal(new[] { TestGame.Ground(18f, 80f), TestGame.Ground(18f, 100f), TestGame.Ground(40f, 80f) }, grounded);
            Assert.Empty(TestGame.Errors);
        }
    }
}
