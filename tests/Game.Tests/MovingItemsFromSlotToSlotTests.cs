/*
 * Drives inventory moves the way a player taps them. TestGame.Start makes a fresh game, UseInFront
 * opens a trunk, hood or terminal, and each move is a click on a source slot view followed by a
 * click on a target, sent through UICamera.Notify. The first test carries wood between the
 * inventory and the car trunk, tries wood and then gasoline in a safehouse terminal's fuel slot,
 * and teleports. The second test checks stacking, swapping and a slot that refuses items.
 * Assertions read both the model (slot amounts) and the view (the Amount label, the icon tint),
 * and each test ends by requiring no logged errors.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Technics;
using Controllers.World.Technics.SafeHouse;
using UI.GameUi.GameInventory;
using UI.GameUi.GameWidgets;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class MovingItemsFromSlotToSlotTests
    {
        /// <summary>
        /// Reaches the player's scene view controller through the game's logic chain; the inventory
        /// model is reached from it through GlobalPlayer.
        /// </summary>
        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        /// <summary>
        /// GetComponentsInChildren returns views in hierarchy order, so indexes such as 0 and 3 in
        /// the tests are positions in the panel's layout.
        /// </summary>
        private static ItemHolderSlotViewController[] Slots(Component panel)
        {
            return panel.GetComponentsInChildren<ItemHolderSlotViewController>();
        }

        /// <summary>
        /// The first click selects the source slot and the second drops into the target, so
        /// swapping the arguments moves the item the other way.
        /// </summary>
        private static void Move(Component from, Component to)
        {
            UICamera.Notify(from.gameObject, "OnClick", null);
            UICamera.Notify(to.gameObject, "OnClick", null);
        }

        /// <summary>
        /// Reads the slot's Amount label rather than the model, so the assertions check what the
        /// player sees; an emptied slot shows an empty string.
        /// </summary>
        private static string Shown(Component slotView)
        {
            return slotView.transform.Find("Amount").GetComponent<UILabel>().text;
        }

        [Fact]
        public void TwoTapsMoveItemsBetweenTheInventoryATrunkAndATerminalsFuelSlot()
        {
            var player = Player(TestGame.Start());
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            var car = Object.FindObjectOfType<SceneCarViewController>();
            var trunk = car.GetGlobalModel().TrunkController.GetInventory();

            // A downward drag of 85 pixels tilts the view onto the trunk so the use press opens
            // it.
            TestGame.UseInFront(player, car.TrunkView, 85f);
            var mine = Slots(player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel);
            var box = Slots(Object.FindObjectOfType<InventoryBoxPanel>());
            // One click selects a slot and tints its icon away from white; the second click, onto
            // trunk slot 2, completes the move and clears the tint.
            UICamera.Notify(mine[0].gameObject, "OnClick", null);
            Assert.NotEqual(Color.white, mine[0].transform.Find("Icon").GetComponent<UISprite>().color);
            UICamera.Notify(box[2].gameObject, "OnClick", null);
            Assert.Equal(Color.white, mine[0].transform.Find("Icon").GetComponent<UISprite>().color);
            // The start data's 10 wood now sit in trunk slot 2, the inventory holds none, and slot
            // 0's label is empty.
            Assert.Equal(10, trunk.Slots[2].Amount);
            Assert.Equal("10", Shown(box[2]));
            Assert.Equal(0, inventory.GetAmountResourceByName("wood"));
            Assert.Equal(string.Empty, Shown(mine[0]));

            // Moving back into inventory slot 3 leaves the trunk with no wood at all.
            Move(box[2], mine[3]);
            Assert.Equal(10, inventory.Slots[3].Amount);
            Assert.Equal("wood", inventory.Slots[3].Item.Names[0]);
            Assert.Equal(0, trunk.GetAmountResource(inventory.Slots[3].Item));

            // Terminals are told apart by SafeHouseId: 1 is the one used here and 2 is the
            // teleport destination.
            var terminals = Object.FindObjectsOfType<SafeHouseTerminalController>();
            var west = terminals.First(terminal => terminal.SafeHouseId == 1);
            var east = terminals.First(terminal => terminal.SafeHouseId == 2);
            inventory.AddItem("gasoline_cell", 7);
            TestGame.UseInFront(player, west);
            var terminalPanel = Object.FindObjectOfType<SafehouseTerminalPanel>();
            var fuelSlot = terminalPanel.transform.Find("FuelSlot");
            // Wood is not fuel, so the move is refused: the inventory keeps its 10 wood and the
            // fuel slot label stays empty.
            Move(mine[3], fuelSlot);
            Assert.Equal(10, inventory.GetAmountResourceByName("wood"));
            Assert.Equal(string.Empty, Shown(fuelSlot));

            // The 7 gasoline cells went into slot 0, which the first move emptied, so this move
            // fills the fuel slot with all 7.
            Move(mine[0], fuelSlot);
            Assert.Equal(7, west.FuelSlot.HasItemAmount("gasoline_cell"));
            Assert.Equal("7", Shown(fuelSlot));
            Assert.Equal(0, inventory.GetAmountResourceByName("gasoline_cell"));

            // Choosing target 2 and running 8.1 seconds moves the player to the east terminal's
            // teleport point and spends 5 of the 7 cells, leaving 2.
            UICamera.Notify(terminalPanel.transform.Find("Targets/2").gameObject, "OnClick", null);
            TestGame.Run(8.1f);
            Assert.Equal(east.TeleportPoint.position, player.CachedTransform.position);
            Assert.Equal(2, west.FuelSlot.HasItemAmount("gasoline_cell"));
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void StacksFillUpOtherItemsChangePlacesAndEachSlotKeepsItsOwnRule()
        {
            var player = Player(TestGame.Start());
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            var car = Object.FindObjectOfType<SceneCarViewController>();
            var body = car.GetGlobalModel().BodyController;
            // With the start data's 10 wood, these 15 make 25, split between slot 0 and slot 3.
            inventory.AddItem("wood", 15);
            inventory.AddItem("ak47", 1);
            inventory.AddItem("paint_blue", 2);

            // UseInFront stands the player two units back along its forward direction, so turning
            // it 180 degrees decides which side of the car it ends up on.
            player.CachedTransform.eulerAngles = new Vector3(0f, 180f, 0f);
            TestGame.UseInFront(player, car.HoodController, 85f);
            var mine = Slots(player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel);
            var paintSlot = Object.FindObjectOfType<UiVehicleBodyColorWidget>().PaintItemSlotView;

            // Wood 20 in slot 0 and 5 in slot 3: 15 fill the stack of 5, 5 stay.
            Move(mine[0], mine[3]);
            Assert.Equal(5, inventory.Slots[0].Amount);
            Assert.Equal(20, inventory.Slots[3].Amount);

            // The rifle and the wood change places, which puts the rifle into the first quick slot.
            Move(mine[4], mine[0]);
            Assert.Equal("ak47", Slots(player.PlayerUiController.GameScreenView.QuickSlotsPanel)[0].ItemHolder.Item.Names[0]);
            Assert.Equal("wood", inventory.Slots[4].Item.Names[0]);

            // Wood is refused by the paint slot, so slot 4 still holds its 5; the 2 paint from
            // slot 5 are accepted.
            Move(mine[4], paintSlot);
            Assert.Equal(5, inventory.Slots[4].Amount);
            Move(mine[5], paintSlot);
            Assert.Equal(2, body.PaintSlot.HasItemAmount("paint_blue"));

            // The paint slot takes no wood, so the paint and the wood keep their places.
            Move(paintSlot, mine[4]);
            Assert.Equal(2, body.PaintSlot.HasItemAmount("paint_blue"));
            Assert.Equal(5, inventory.Slots[4].Amount);
            Assert.Empty(TestGame.Errors);
        }
    }
}
