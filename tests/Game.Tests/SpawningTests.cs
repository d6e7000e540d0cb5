/*
 * Checks what the world spawns around the player and what it remembers. Space cells wake near the
 * player and sleep behind it. A felled tree yields wood and stays gone after a save and reload.
 * Walking brings up underfoot items, a coast loot box drops loot when destroyed, and fish live in
 * an active cell and stay dead once killed. Each test moves the player or hits objects, steps
 * frames with TestGame.Run, and then counts scene objects with FindObjectsOfType.
 */
using System.Linq;
using Controllers;
using Controllers.MainManagers.EventBus;
using Controllers.World.Base;
using Controllers.World.Loot;
using Controllers.World.Spawn;
using Controllers.World.Underwater;
using Models.FactoryManager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SpawningTests
    {
        private static Controllers.World.LevelManager Level(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager;
        }

        [Fact]
        public void CellsAroundThePlayerWakeAndTheOnesLeftBehindSleep()
        {
            var level = Level(TestGame.Start());
            var space = level.TerrainResourcesManager.GameSpaceManager;
            TestGame.Run(0.5f);
            // FastClusterSearch returns the cell that holds a point; the origin's cell is active
            // at start and the one at 400, 400 is not.
            var home = space.FastClusterSearch(Vector3.zero);
            var far = space.FastClusterSearch(new Vector3(400f, 0f, 400f));
            Assert.True(home.IsActive);
            Assert.False(far.IsActive);

            level.Player.CachedTransform.position = TestGame.Ground(400f, 400f);
            // After 3.5 seconds the cells have swapped states, and no ResourceProducer is left
            // inside the home cell.
            TestGame.Run(3.5f);

            Assert.True(far.IsActive);
            Assert.False(home.IsActive);
            Assert.All(Object.FindObjectsOfType<ResourceProducer>(), producer => Assert.False(home.IsPointInside(producer.transform.position)));
        }

        [Fact]
        public void HarvestedProducerGivesItsProductsAndAnEmptiedOneStaysGoneAfterALoad()
        {
            var game = TestGame.Start();
            TestGame.Run(0.5f);
            var player = Level(game).Player;
            // Counts OnResourceMining messages published while the tree is hit.
            var mining = new Counter();
            EventBus.Instance.Subscribe(Topic.OnResourceMining, mining);
            var tree = Object.FindObjectsOfType<ResourceProducer>().First(producer => producer.ProducerType == Models.ResourceProducerType.Tree);
            int trees = Object.FindObjectsOfType<ResourceProducer>().Count(producer => producer.ProducerType == Models.ResourceProducerType.Tree);
            int wood = player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("wood");

            // Stone axe hits continue until the tree dies; it yields 6 wood and publishes 6 mining
            // messages on the way.
            while (tree.IsAlive())
            {
                tree.Hit(HitMessage.Create(player.ThisTarget, ItemBasePool.GetItem("stone_axe")));
            }

            // Unsubscribing before the asserts keeps later messages out of the count.
            EventBus.Instance.Unsubscribe(Topic.OnResourceMining, mining);
            Assert.Equal(wood + 6, player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("wood"));
            Assert.Equal(6, mining.Count);

            TestGame.Save(game);
            TestGame.Start(keepData: true);
            TestGame.Run(0.5f);
            // After the reload the felled tree is not spawned again, so there is one fewer tree.
            Assert.Equal(trees - 1, Object.FindObjectsOfType<ResourceProducer>().Count(producer => producer.ProducerType == Models.ResourceProducerType.Tree));
        }

        [Fact]
        public void WalkingMakesUnderfootItemsAppearAheadOfThePlayer()
        {
            var player = Level(TestGame.Start()).Player;
            var underfoot = new[] { "wood", "stone", "water_bottle" };
            int before = Object.FindObjectsOfType<WorldItem>().Count(item => underfoot.Contains(item.ItemType));

            // Eight seconds of walking have to add items of the three types, with at least one
            // whose z is above the player's z minus 5.
            TestGame.Walk(8f);

            var spawned = Object.FindObjectsOfType<WorldItem>().Where(item => underfoot.Contains(item.ItemType)).ToList();
            Assert.True(spawned.Count > before);
            Assert.Contains(spawned, item => item.transform.position.z > player.CachedTransform.position.z - 5f);
        }

        [Fact]
        public void CoastLootBoxDropsItsLootWhenItsHealthIsGone()
        {
            var player = Level(TestGame.Start()).Player;
            // The box is built from its asset reference and initialised with its item data; one
            // axe hit leaves it alive and the second destroys it.
            var box = AssetResourcesManager.InstantiateFromReference("coast_loot_box").GetComponent<CoastLootBox>();
            box.transform.position = TestGame.Ground(3f, 3f);
            box.Initialize(ItemBasePool.GetItem("coast_loot_box"));
            int items = Object.FindObjectsOfType<WorldItem>().Length;

            var axe = HitMessage.Create(player.ThisTarget, ItemBasePool.GetItem("stone_axe"));
            box.Hit(axe);
            Assert.True(box.IsAlive());
            box.Hit(axe);
            TestGame.Run(0.1f);

            // Unity's overloaded equality makes a destroyed object compare equal to null, once the
            // frames in Run have let the destruction happen.
            Assert.True(box == null);
            Assert.Contains(Object.FindObjectsOfType<WorldItem>(), item => item.ItemType == "wood");
            Assert.True(Object.FindObjectsOfType<WorldItem>().Length > items);
        }

        [Fact]
        public void FishLiveWhileTheirCellIsActiveAndStayDeadWhenKilled()
        {
            var player = Level(TestGame.Start()).Player;
            TestGame.Run(0.5f);
            Assert.Empty(Object.FindObjectsOfType<FishController>());

            // No fish exist near the start; at this point they spawn once the cell has had 3.5
            // seconds to wake.
            player.CachedTransform.position = new Vector3(-600f, -5f, 600f);
            TestGame.Run(3.5f);
            var fish = Object.FindObjectsOfType<FishController>();
            Assert.NotEmpty(fish);
            while (fish[0].IsDead == false)
            {
                fish[0].Hit(HitMessage.Create(player.ThisTarget, ItemBasePool.GetItem("stone_axe")));
            }

            // Leaving the cell removes every fish; returning brings them back, but the killed one
            // stays dead, leaving one fewer alive than the first count.
            player.CachedTransform.position = TestGame.Ground(0f, 0f);
            TestGame.Run(3.5f);
            Assert.Empty(Object.FindObjectsOfType<FishController>());
            player.CachedTransform.position = new Vector3(-600f, -5f, 600f);
            TestGame.Run(3.5f);
            Assert.Equal(fish.Length - 1, Object.FindObjectsOfType<FishController>().Count(alive => alive.IsDead == false));
        }

        private class Counter : ISubscriber
        {
            public int Count;

            public void ReceiveMessage(BaseEventBusMessage baseMessage)
            {
                Count++;
            }
        }
    }
}
