/*
 * Drives the device panels the way a player would, through input and UI notifications rather than
 * direct device calls. The player places pieces with the place button, opens a device's panel with
 * the use button, and presses panel widgets by sending OnClick to children found by path. Each
 * test starts a fresh game, waits 1.1 seconds, builds the same house with House, then powers it by
 * putting gasoline cells into the tank's panel and linking the tank to the power unit from that
 * panel. Assertions read label texts and the active state of marker objects, and each test ends by
 * requiring that TestGame recorded no errors.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.LifeForm;
using Controllers.Characters.PlayerControllers;
using Controllers.Mechanics.Turret;
using Controllers.World.Spawn;
using Models.Interactive;
using Models.Interactive.Electricity;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using UI.GameUi.GameInventory;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class DevicePanelsTests
    {
        /// <summary>
        /// The point from TestGame.Ground(0, 0, 0.5) at the house's centre, passed to LookAt as the
        /// player's position whenever a device inside the house is placed or used.
        /// </summary>
        private static Vector3 Inside
        {
            get { return TestGame.Ground(0f, 0f, 0.5f); }
        }

        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        /// <summary>
        /// Takes the item in hand from the inventory, as a tap on its quick slot.
        /// </summary>
        private static void Hold(PlayerViewController player, string item)
        {
            // One item is always added first, so the slot exists even if the player had none; the
            // slot taken is the first whose item's first name matches, which may be an older stack
            // of the same item.
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            inventory.AddItem(item, 1);
            player.UseItem(inventory.Slots.First(slot => slot.Item.Names[0] == item));
        }

        private static void Place(PlayerViewController player, string item, Vector3 position, Vector3 target)
        {
            // The item must be in hand before the place button is pressed, and the player must
            // face the target so the piece lands there; the 0.1 second run lets the placed object
            // appear before the next call looks for it.
            Hold(player, item);
            TestGame.LookAt(player, position, target);
            player.InputController.InputPlayerBinder.PlaceButtonClicked(null);
            TestGame.Run(0.1f);
        }

        /// <summary>
        /// Looks at the device and holds the use button for the seconds given: a short tap uses it,
        /// a long one is a long tap.
        /// </summary>
        private static void Use(PlayerViewController player, Vector3 position, Component device, float seconds = 0.1f)
        {
            // Aims at the centre of the device's collider bounds, so the device needs a Collider
            // on the same object as the component passed in.
            TestGame.LookAt(player, position, device.GetComponent<Collider>().bounds.center);
            // Press and release are separated by the run of the given seconds, and the trailing
            // 0.1 second run lets the panel open before callers look it up with FindObjectOfType.
            player.InputController.InputPlayerBinder.UseButtonPressed(null, true);
            TestGame.Run(seconds);
            player.InputController.InputPlayerBinder.UseButtonPressed(null, false);
            TestGame.Run(0.1f);
        }

        private static void Tap(Component panel, string path)
        {
            // Sends the same OnClick a touch would to the widget at the path; a wrong path makes
            // Find return null and this line throws.
            UICamera.Notify(panel.transform.Find(path).gameObject, "OnClick", null);
        }

        private static string Text(Component panel, string path)
        {
            return panel.transform.Find(path).GetComponent<UILabel>().text;
        }

        /// <summary>
        /// Moves the player's first stack of the item into the slot view, with two taps.
        /// </summary>
        private static void Put(PlayerViewController player, string item, Component slotView)
        {
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            // The slot index in the inventory is used as the index of the slot view in the
            // interaction panel, so the two lists must be in the same order; an item the player
            // lacks gives -1 and the indexing throws.
            int index = inventory.Slots.FindIndex(slot => slot.Item.Names[0] == item);
            var mine = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.GetComponentsInChildren<ItemHolderSlotViewController>();
            // The first tap picks the player's stack, the second on the target slot view moves it
            // there.
            UICamera.Notify(mine[index].gameObject, "OnClick", null);
            UICamera.Notify(slotView.gameObject, "OnClick", null);
        }

        /// <summary>
        /// A foundation at the origin with a wall before and behind it: a fuel tank on the floor,
        /// a power unit and a switch on the front wall, and the lamp given on the back wall.
        /// </summary>
        private static void House(PlayerViewController player, string lamp)
        {
            // The player stands at z -3 to place the foundation and the front wall at z -1.5, at z
            // 3 for the back wall at z 1.5, then inside for the devices: the tank at (-0.75, 0.75)
            // on the floor, the unit and the switch at z -1.35 on the front wall, and the lamp at
            // z 1.35 on the back wall.
            Place(player, "brick_foundation", TestGame.Ground(0f, -3f), TestGame.Ground(0f, 0f));
            Place(player, "brick_wall", TestGame.Ground(0f, -3f), TestGame.Ground(0f, -1.5f, 2f));
            Place(player, "brick_wall", TestGame.Ground(0f, 3f), TestGame.Ground(0f, 1.5f, 2f));
            Place(player, "fuel_tank", Inside, TestGame.Ground(-0.75f, 0.75f, 0.8f));
            Place(player, "electrical_control_unit", Inside, TestGame.Ground(-0.75f, -1.35f, 2f));
            Place(player, "electrical_switch", Inside, TestGame.Ground(0.75f, -1.35f, 2f));
            Place(player, lamp, Inside, TestGame.Ground(0.75f, 1.35f, 2f));
        }

        [Fact]
        public void CellsPutInTheTankAndItsLinkLightTheLampAndTheTurretShootsTheKindsEnabled()
        {
            var player = Player(TestGame.Start());
            TestGame.Run(1.1f);
            House(player, "lamp_interior_1");
            var tank = Object.FindObjectOfType<FuelTankInteractive>();
            var unit = Object.FindObjectOfType<PowerControlUnitInteractive>();
            var lamp = Object.FindObjectOfType<ElectricHomeLampInteractive>();
            // Five cells, so the tank's slot and the unit's panel can both be checked for the text
            // "5".
            player.GlobalPlayer.InventoryController.PlayerInventory.AddItem("gasoline_cell", 5);

            Use(player, Inside, tank);
            var tankPanel = Object.FindObjectOfType<FuelTankPanel>();
            Put(player, "gasoline_cell", tankPanel.transform.Find("FuelSlot"));
            Assert.Equal(5, tank.GetFuelAmount());
            Assert.Equal("5", Text(tankPanel, "FuelSlot/Amount"));
            // Fuel alone does not light the lamp: after 0.2 seconds it is still dark, and it
            // lights only once the tank is linked to the unit.
            TestGame.Run(0.2f);
            Assert.False(lamp.LightObject.gameObject.activeSelf);
            // Each power unit has a row under Units named by its Id; tapping it links the tank,
            // and the row's Linked marker turns on.
            Tap(tankPanel, "Units/" + unit.Id);
            Assert.True(tankPanel.transform.Find("Units/" + unit.Id + "/Linked").gameObject.activeSelf);
            TestGame.Run(0.2f);
            Assert.True(lamp.LightObject.gameObject.activeSelf);

            Use(player, Inside, unit);
            var unitPanel = Object.FindObjectOfType<PowerControlUnitPanel>();
            // The unit's panel reports power and the fuel amount it draws from the linked tank.
            Assert.Equal("HasPower", Text(unitPanel, "PowerState"));
            Assert.Equal("5", Text(unitPanel, "FuelAmount"));
            Use(player, Inside, lamp);
            Assert.Equal("Working", Text(Object.FindObjectOfType<ElectricConsumerPanel>(), "WorkState"));

            // The turret stands well away from the house, at (10, -10), facing along z towards
            // (10, -7).
            var turretStand = TestGame.Ground(10f, -10f);
            Place(player, "turret", turretStand, TestGame.Ground(10f, -7f));
            var turret = Object.FindObjectOfType<TurretController>();
            player.GlobalPlayer.InventoryController.PlayerInventory.AddItem("ammo_rifle", 30);
            Use(player, turretStand, turret);
            var turretPanel = Object.FindObjectOfType<TurretPanel>();
            Put(player, "ammo_rifle", turretPanel.transform.Find("AmmoSlot"));
            Assert.Equal("30", Text(turretPanel, "AmmoSlot/Amount"));
            // The fox is spawned 8 units along z from the turret and found again by exact equality
            // of its position with the placer's.
            var placer = new BasicLifeFormSpawnPlacer(new GameObject("Creatures"));
            placer.Position = turret.transform.position + new Vector3(0f, 0f, 8f);
            placer.SetDefaultModel(BasicLifeFormType.Fox);
            placer.UpdateOwnerCluster();
            var fox = Object.FindObjectsOfType<PredatorAnimal>().First(creature => creature.GetCachedTransform().position == placer.Position);
            // The turret comes with no kind of target enabled.
            TestGame.Run(2f);
            Assert.Equal(40, fox.Stats.Health);
            // Enabling predator animals ticks its Check marker, and within the next 2 seconds the
            // turret has fired and lowered the fox's health.
            Tap(turretPanel, "TargetKinds/PredatorAnimals");
            Assert.True(turretPanel.transform.Find("TargetKinds/PredatorAnimals/Check").gameObject.activeSelf);
            TestGame.Run(2f);
            Assert.True(fox.Stats.Health < 40);

            // The upgrade and the ammo left change places in the turret's one slot.
            player.GlobalPlayer.InventoryController.PlayerInventory.AddItem("turret_upgrade_1", 1);
            Put(player, "turret_upgrade_1", turretPanel.transform.Find("AmmoSlot"));
            // The upgrade button shows only while the upgrade item is in the slot; tapping it
            // raises the finder's range to 30 and hides the button again.
            Assert.True(turretPanel.transform.Find("UpgradeButton").gameObject.activeSelf);
            Tap(turretPanel, "UpgradeButton");
            Assert.Equal(30f, turret.TargetFinder.MaxRange);
            Assert.False(turretPanel.transform.Find("UpgradeButton").gameObject.activeSelf);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void TheSwitchPanelSwitchesTheLightTheColourLampTakesItsColoursAndTheFireplaceStarts()
        {
            var player = Player(TestGame.Start());
            TestGame.Run(1.1f);
            House(player, "lamp_interior_rgb_1");
            // The fireplace goes on the floor at (0.75, 0.75), beside the tank.
            Place(player, "fireplace", Inside, TestGame.Ground(0.75f, 0.75f, 0.8f));
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            inventory.AddItem("gasoline_cell", 5);
            Use(player, Inside, Object.FindObjectOfType<FuelTankInteractive>());
            var tankPanel = Object.FindObjectOfType<FuelTankPanel>();
            Put(player, "gasoline_cell", tankPanel.transform.Find("FuelSlot"));
            Tap(tankPanel, "Units/" + Object.FindObjectOfType<PowerControlUnitInteractive>().Id);
            TestGame.Run(0.2f);

            var lamp = Object.FindObjectOfType<ElectricHomeRgbLampInteractive>();
            // A hold of 1.1 seconds is the long tap, which opens the switch's panel; the switch
            // stays on, as ActivityState shows.
            Use(player, Inside, Object.FindObjectOfType<ElectricSwitchInteractive>(), 1.1f);
            var switchPanel = Object.FindObjectOfType<ElectricSwitchPanel>();
            Assert.Equal("HasPower", Text(switchPanel, "PowerState"));
            Assert.Equal("OnState", Text(switchPanel, "ActivityState"));
            // One tap turns the switch off and the lamp goes dark; the second tap turns it back on
            // so the lamp has power for the colour step.
            Tap(switchPanel, "SwitchButton");
            TestGame.Run(0.2f);
            Assert.Equal("OffState", Text(switchPanel, "ActivityState"));
            Assert.False(lamp.LightObject.gameObject.activeSelf);
            Tap(switchPanel, "SwitchButton");
            TestGame.Run(0.2f);

            Use(player, Inside, lamp);
            var lampPanel = Object.FindObjectOfType<RgbLampConsumerPanel>();
            Assert.Equal("Working", Text(lampPanel, "WorkState"));
            // Colors/2 picks blue; the run of 4.2 seconds gives the lamp time to reach it before
            // the exact comparison.
            Tap(lampPanel, "Colors/2");
            TestGame.Run(4.2f);
            Assert.Equal(Color.blue, lamp.LightObject.color);

            var fireplace = Object.FindObjectOfType<FireplaceInteractive>();
            Use(player, Inside, fireplace);
            var firePanel = Object.FindObjectOfType<FireplacePanel>();
            // The new game's ten logs go into the fireplace, and the fire takes one at its start.
            Put(player, "wood", firePanel.GetComponentInChildren<ItemHolderSlotViewController>());
            // Starting hides the start button, and the slot's label drops from ten logs to nine.
            Tap(firePanel, "StartButton");
            Assert.True(fireplace.GetWorkStatus().OnProgress);
            Assert.False(firePanel.transform.Find("StartButton").gameObject.activeSelf);
            Assert.Equal("9", Text(firePanel.GetComponentInChildren<ItemHolderSlotViewController>(), "Amount"));
            Assert.Empty(TestGame.Errors);
        }
    }
}
