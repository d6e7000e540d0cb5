/*
 * Tests of item templates read through ItemBasePool, inventory stacking and removal, overflow
 * dropped next to the player, and loot rolls. Each test starts a game with TestGame.Start before
 * reading the pool or building inventories.
 */
using System.Linq;
using Controllers.InventoryData;
using Models.FactoryManager;
using Models.Items;
using Xunit;

namespace Game.Tests
{
    public class ItemTests
    {
        [Fact]
        public void TemplateLoadsByNameAndAnUnknownNameGivesTheNullItem()
        {
            TestGame.Start();

            var box = ItemBasePool.GetItem("coast_loot_box");
            Assert.Equal("coast_loot_box", box.Names[0]);
            Assert.Equal(30f, box.ConditionProperties.MaxConditionPoints);
            Assert.True(box.LootItemsProperties.Initialized);
            Assert.False(box.CraftProperties.Initialized);
            // The same name returns the same object, so templates are loaded once and then shared.
            Assert.Same(box, ItemBasePool.GetItem("coast_loot_box"));

            // An unknown name gives the shared ItemBaseNull object rather than null or an
            // exception.
            Assert.Same(ItemBase.ItemBaseNull, ItemBasePool.GetItem("no_such_item"));
        }

        [Fact]
        public void InventoryStacksToTheSlotLimitCountsRemovesAndRefusesWhatHasNoRoom()
        {
            TestGame.Start();
            var inventory = new Inventory(slotsCount: 2);
            int changes = 0;
            // Counts every OnChange over the steps below, refused ones included, so the total of
            // three catches extra or missing notices.
            inventory.OnChange += () => changes++;
            var wood = ItemBasePool.GetItem("wood");

            Assert.True(InventoryController.Add(inventory, ItemHolderFactory.GetItem("wood", 25)));
            // Wood stacks to 20 per slot, so 25 fills the first slot and puts 5 in the second.
            Assert.Equal(new[] { 20, 5 }, inventory.Slots.Select(slot => slot.Amount));
            Assert.Equal(25, inventory.GetAmountResource(wood));

            var stones = ItemHolderFactory.GetItem("stone", 3);
            Assert.False(InventoryController.Add(inventory, stones));
            // With both slots taken by wood, the stones are refused whole and their holder keeps
            // all 3.
            Assert.Equal(3, stones.Amount);
            // Only 15 more wood fit in the second slot (20 - 5), so 16 is refused.
            Assert.False(InventoryController.IsEnoughPlaceForItem(inventory, "wood", 16));

            Assert.True(InventoryController.RemoveAmountResourceByName(inventory, "wood", 10));
            Assert.Equal(15, inventory.GetAmountResource(wood));
            // Asking for 16 of the 15 left is refused and removes nothing.
            Assert.False(InventoryController.RemoveAmountResourceByName(inventory, "wood", 16));
            Assert.Equal(15, inventory.GetAmountResource(wood));
            Assert.Equal(3, changes);
        }

        [Fact]
        public void FullPlayerInventoryDropsWhatDoesNotFitNextToThePlayer()
        {
            var player = TestGame.Start().DataManager.MainGameLogic.GlobalWorldController.PlayerController;
            player.UpdateLocalPosition(new UnityEngine.Vector3(5f, 0f, 5f), UnityEngine.Vector3.zero);
            var inventory = player.InventoryController.PlayerInventory;

            // 100 per slot is meant to exceed what the inventory holds; the test expects the rest
            // as a single ground item.
            inventory.AddItemPackOrDropToTheGround(ItemBasePool.GetItem("ticket"), 100 * inventory.Slots.Count, true);

            var dropped = UnityEngine.Object.FindObjectsOfType<Controllers.World.Base.WorldItem>().Single();
            Assert.Equal("ticket", dropped.ItemType);
            Assert.True(dropped.ItemHolder.Amount > 0);
            // Held and dropped tickets add up to the full amount, so nothing is lost in the split.
            Assert.Equal(100 * inventory.Slots.Count, inventory.GetAmountResourceByName("ticket") + dropped.ItemHolder.Amount);
            // The drop lands 1 to 2 units from the player's position set above.
            Assert.InRange(UnityEngine.Vector3.Distance(dropped.transform.position, player.LocalPosition), 1f, 2f);
        }

        [Fact]
        public void LootRollGivesItemsWithinTheirChancesAndAmounts()
        {
            TestGame.Start();
            var nodes = ItemBasePool.GetItem("coast_loot_box").LootItemsProperties.Nodes;
            var wood = ItemBasePool.GetItem("wood");
            int secondNodeHits = 0;

            for (int roll = 0; roll < 200; roll++)
            {
                var sure = nodes[0].Roll();
                // The first node always yields wood; indexing throws KeyNotFoundException if a
                // roll has none.
                Assert.InRange(sure[wood], 1, 3);
                var maybe = nodes[1].Roll();
                // The second node's results may be empty, but they only ever hold gasoline cells
                // or tickets.
                Assert.All(maybe.Keys, item => Assert.Contains(item.Names[0], new[] { "gasoline_cell", "ticket" }));
                secondNodeHits += maybe.Count > 0 ? 1 : 0;
            }

            // Accepts hit rates from 25% to 75% over 200 rolls, a wide band so that chance alone
            // rarely fails the test.
            Assert.InRange(secondNodeHits, 50, 150);
        }
    }
}
