/*
 * Exercises the devices through their code rather than the UI: pieces are placed on numbered part
 * placers, devices on custom part placers of those pieces, and then methods such as PlaceItem,
 * SetPcu, Use, StartAction and Upgrade are called directly. Several tests save, start a new game
 * that keeps the data, and look every object up again with Find before checking what was kept.
 * Find uses Single, so each lookup needs exactly one matching component in the scene. Door and
 * DoorLamp are bare subclasses that let the activator link be tested without a real device.
 */
using System;
using System.Linq;
using Controllers;
using Controllers.Buildings;
using Controllers.InventoryData;
using Controllers.Mechanics.HouseElevator;
using Controllers.Mechanics.Turret;
using Controllers.Target;
using Controllers.World.Base;
using Models;
using Models.FactoryManager;
using Models.Interactive;
using Models.Interactive.Electricity;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.MapConstructions;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class DevicesTests
    {
        /// <summary>
        /// OnActivate does nothing, so activating a Door only changes the state kept by its base
        /// class.
        /// </summary>
        private class Door : BaseActivatedObject
        {
            protected override void OnActivate(BaseActivator activator = null)
            {
            }
        }

        private class DoorLamp : BaseActivator
        {
            /// <summary>
            /// Exposes the base class's protected activator state so the test can read whether the
            /// lamp follows the door.
            /// </summary>
            public bool Lit { get { return _activatorState; } }
        }

        private static ConstructionManager Manager(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
        }

        /// <summary>
        /// A foundation at (6, 0, 6) with two brick walls on it.
        /// </summary>
        private static ConstructionObject House(GameManager game)
        {
            // The template only supplies the position (6, 0, 6); the two walls go on foundation
            // placers 4 and 5, turned 0 and 180 degrees, and the tests place devices on them
            // through those placers' PlacedObject.
            var template = new GameObject("Template");
            template.transform.position = new Vector3(6f, 0f, 6f);
            var foundation = Manager(game).PlaceConstructionObjectFromTemplate(template, ItemBasePool.GetItem("wood_foundation"));
            Manager(game).PlaceConstructionObjectOnSelectedPlacer(foundation.PartPlacers[4], ItemBasePool.GetItem("brick_wall"), 0f);
            Manager(game).PlaceConstructionObjectOnSelectedPlacer(foundation.PartPlacers[5], ItemBasePool.GetItem("brick_wall"), 180f);
            return foundation;
        }

        private static T Place<T>(ConstructionObject piece, int placer, string item)
        {
            // The placer argument indexes the piece's CustomPartsPlacers; GetComponent returns
            // null if the placed object has no T.
            return piece.PlaceCustomObject(ItemBasePool.GetItem(item), piece.CustomPartsPlacers[placer]).GetComponent<T>();
        }

        private static T Find<T>(Func<T, bool> match = null) where T : Component
        {
            // A null match accepts every object; Single throws when none or more than one match.
            return Object.FindObjectsOfType<T>().Single(found => match == null || match(found));
        }

        private static Color Indicator(Component switchObject)
        {
            // The switch shows its state as the colour of its first material: red without power,
            // green when powered and on, gray when switched off.
            return switchObject.GetComponent<MeshRenderer>().materials[0].color;
        }

        private static void SaveAndLoad(ref GameManager game)
        {
            // Passed by ref so the caller's variable refers to the restarted game afterwards.
            TestGame.Save(game);
            game = TestGame.Start(keepData: true);
        }

        [Fact]
        public void TankFeedsTheUnitTheSwitchAndLampFollowPowerAndTheLinkIsSaved()
        {
            var game = TestGame.Start();
            var foundation = House(game);
            var tank = Place<FuelTankInteractive>(foundation, 0, "fuel_tank");
            var unit = Place<PowerControlUnitInteractive>(foundation.PartPlacers[4].PlacedObject, 0, "electrical_control_unit");
            var switchObject = Place<ElectricSwitchInteractive>(foundation.PartPlacers[4].PlacedObject, 1, "electrical_switch");
            var lamp = Place<ElectricHomeLampInteractive>(foundation.PartPlacers[5].PlacedObject, 0, "lamp_interior_1");
            // Without fuel the lamp is dark and the switch indicator red.
            TestGame.Run(0.2f);
            Assert.False(lamp.LightObject.gameObject.activeSelf);
            Assert.Equal(Color.red, Indicator(switchObject));

            // Two cells, so one burn period can be seen taking one of them.
            tank.SourceGasolineCellSlot.PlaceItem(new ItemHolder(ItemBasePool.GetItem("gasoline_cell"), 2, 1f), true);
            tank.SetPcu(unit.Id);
            TestGame.Run(0.2f);
            Assert.True(lamp.LightObject.gameObject.activeSelf);
            Assert.Equal(Color.green, Indicator(switchObject));
            switchObject.Use();
            TestGame.Run(0.2f);
            Assert.False(lamp.LightObject.gameObject.activeSelf);
            Assert.Equal(Color.gray, Indicator(switchObject));
            switchObject.Use();
            // With the switch back on, one CellBurnTime uses up one cell: 2 becomes 1.
            TestGame.Run(PowerControlUnitInteractive.CellBurnTime);
            Assert.Equal(1, tank.GetFuelAmount());
            // A long tap opens the switch's panel instead of toggling it.
            switchObject.ByLongTapUse();
            Assert.NotNull(Object.FindObjectOfType<ElectricSwitchPanel>());

            SaveAndLoad(ref game);
            tank = Find<FuelTankInteractive>();
            // The link survives the reload: the tank's parent id equals the restored unit's Id.
            Assert.Equal(Find<PowerControlUnitInteractive>().Id, tank.GetParentPcuId());
            TestGame.Run(0.2f);
            Assert.True(Find<ElectricHomeLampInteractive>().LightObject.gameObject.activeSelf);
            // Removing the last cell cuts the power: the lamp goes dark and the indicator goes
            // back to red.
            tank.SourceGasolineCellSlot.RemoveItems(1, true);
            TestGame.Run(0.2f);
            Assert.False(Find<ElectricHomeLampInteractive>().LightObject.gameObject.activeSelf);
            Assert.Equal(Color.red, Indicator(Find<ElectricSwitchInteractive>()));
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void RgbLampKeepsItsColourThroughPowerAndSave()
        {
            var game = TestGame.Start();
            var foundation = House(game);
            var tank = Place<FuelTankInteractive>(foundation, 0, "fuel_tank");
            tank.SourceGasolineCellSlot.PlaceItem(new ItemHolder(ItemBasePool.GetItem("gasoline_cell"), 5, 1f), true);
            tank.SetPcu(Place<PowerControlUnitInteractive>(foundation.PartPlacers[4].PlacedObject, 0, "electrical_control_unit").Id);
            var switchObject = Place<ElectricSwitchInteractive>(foundation.PartPlacers[4].PlacedObject, 1, "electrical_switch");
            var lamp = Place<ElectricHomeRgbLampInteractive>(foundation.PartPlacers[5].PlacedObject, 1, "lamp_interior_rgb_1");
            TestGame.Run(0.2f);
            // A powered colour lamp starts out red.
            Assert.Equal(Color.red, lamp.LightObject.color);

            lamp.SetColor(Color.blue);
            TestGame.Run(4.2f);
            Assert.Equal(Color.blue, lamp.LightObject.color);
            // Switched off, the lamp shows gray, yet switching back on returns blue, so the chosen
            // colour is kept apart from the colour shown.
            switchObject.Use();
            TestGame.Run(0.2f);
            Assert.Equal(Color.gray, lamp.LightObject.color);
            switchObject.Use();
            TestGame.Run(0.2f);
            Assert.Equal(Color.blue, lamp.LightObject.color);

            SaveAndLoad(ref game);
            TestGame.Run(0.2f);
            Assert.Equal(Color.blue, Find<ElectricHomeRgbLampInteractive>().LightObject.color);
        }

        [Fact]
        public void FireplaceBurnsALogPerBurnTimeStopsWhenOutAndCatchesUpAfterALoad()
        {
            var game = TestGame.Start();
            var fireplace = Place<FireplaceInteractive>(House(game), 1, "fireplace");
            // With an empty fuel inventory StartAction does not start the fire.
            fireplace.StartAction();
            Assert.False(fireplace.GetWorkStatus().OnProgress);

            // Starting takes one of the four logs at once, leaving 3, and 20.1 seconds later a
            // second log is taken, leaving 2.
            InventoryController.AddItemsPack(fireplace.FuelInventory, ItemBasePool.GetItem("wood"), 4);
            fireplace.StartAction();
            Assert.True(fireplace.LightGameObject.activeSelf);
            Assert.Equal(3, fireplace.FuelInventory.GetAmountResource(ItemBasePool.GetItem("wood")));
            TestGame.Run(20.1f);
            Assert.Equal(2, fireplace.FuelInventory.GetAmountResource(ItemBasePool.GetItem("wood")));
            fireplace.Use();
            // The panel works on the fireplace's own inventory object, not a copy.
            Assert.Same(fireplace.FuelInventory, Object.FindObjectOfType<FireplacePanel>().FuelInventory);

            SaveAndLoad(ref game);
            var fireplaceObject = Find<FireplaceInteractive>().GetComponent<ConstructionCustomObject>();
            Assert.Equal(2, Find<FireplaceInteractive>().FuelInventory.GetAmountResource(ItemBasePool.GetItem("wood")));
            // The save time is moved 45 seconds back before the object is destroyed and rebuilt
            // from its model, so the restore must catch up on 45 seconds of burning: both
            // remaining logs are used, the fire is still on the last one, and 20.1 seconds later
            // it goes out and its light turns off.
            var model = (ConstructionObjectSaveModel)fireplaceObject.GetModel();
            ((ConversionSaveModelComponent)model.GetComponentByType(ConversionSaveModelComponent.StringName)).SaveTime = DateTime.Now.AddSeconds(-45).ToString("o");
            fireplaceObject.ManualDestroy();
            fireplaceObject.Parent.RestoreCustomObject(model);
            // The rebuilt fireplace is a new object, reached through the placer that held the old
            // one.
            fireplace = fireplaceObject.ParentPlacer.PlacedObject.GetComponent<FireplaceInteractive>();
            Assert.Equal(0, fireplace.FuelInventory.GetAmountResource(ItemBasePool.GetItem("wood")));
            Assert.True(fireplace.GetWorkStatus().OnProgress);
            TestGame.Run(20.1f);
            Assert.False(fireplace.GetWorkStatus().OnProgress);
            Assert.False(fireplace.LightGameObject.activeSelf);
        }

        [Fact]
        public void TurretPatrolsFiresAtTargetsOfItsKindsUpgradesAndIsSaved()
        {
            var game = TestGame.Start();
            // A ground placed turret at (3, 0, 3).
            var turret = game.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager
                .PlaceGroundPlacedObjectFromTemplate(ItemBasePool.GetItem("turret"), new Vector3(3f, 0f, 3f), Vector3.zero)
                .GetComponent<TurretController>();
            // With ammo but nothing to shoot, the turret patrols: its tower turns within 5.5
            // seconds while all 30 rounds stay.
            TestGame.Run(1f);
            var tower = turret.TowerTransform.localRotation;
            InventoryController.AddItemsPack(turret.AmmoInventory, ItemBasePool.GetItem("ammo_rifle"), 30, true);
            TestGame.Run(5.5f);
            Assert.NotEqual(tower, turret.TowerTransform.localRotation);
            Assert.Equal(30, turret.AmmoInventory.GetAmountResource(ItemBasePool.GetItem("ammo_rifle")));

            var fish = AssetResourcesManager.InstantiateFromReference("fish_prefab");
            // A fish marked as an animal target, 5 units along z from the turret; it is not fired
            // on until animals are enabled.
            fish.transform.position = new Vector3(3f, 1.2f, 8f);
            fish.AddComponent<ImTarget>().Animal = true;
            TestGame.Run(3f);
            Assert.Equal(30, turret.AmmoInventory.GetAmountResource(ItemBasePool.GetItem("ammo_rifle")));
            // Setting 0 enables animals, as FindAnimals being true after the reload confirms;
            // within 3 seconds rounds are spent and the fire effect plays.
            turret.OnTargetSettingsChangedAction(0);
            TestGame.Run(3f);
            Assert.True(turret.AmmoInventory.GetAmountResource(ItemBasePool.GetItem("ammo_rifle")) < 30);
            Assert.True(turret.Fire.isPlaying);

            Object.Destroy(fish);
            // The ammo is cleared so the slot holds only the upgrade; Upgrade consumes it and
            // leaves slot 0 empty.
            InventoryController.Clear(turret.AmmoInventory);
            InventoryController.AddItemsPack(turret.AmmoInventory, ItemBasePool.GetItem("turret_upgrade_1"), 1, true);
            turret.Upgrade();
            Assert.True(turret.AmmoInventory.GetItemHolderAtSlotIndex(0) == ItemHolder.ItemHolderNull);
            // Seven rounds, a count distinct from the 30 used earlier, so the reload check shows
            // the saved amount.
            InventoryController.AddItemsPack(turret.AmmoInventory, ItemBasePool.GetItem("ammo_rifle"), 7, true);

            SaveAndLoad(ref game);
            turret = Find<TurretController>();
            Assert.True(turret.TargetFinder.FindAnimals);
            Assert.Equal(30f, turret.TargetFinder.MaxRange);
            Assert.Equal(7, turret.AmmoInventory.GetAmountResource(ItemBasePool.GetItem("ammo_rifle")));
        }

        [Fact]
        public void ElevatorFindsItsFloorsMovesToCallsAndButtonsAndRebuilds()
        {
            var game = TestGame.Start();
            var template = new GameObject("Template");
            template.transform.position = new Vector3(-6f, 0f, 6f);
            // The first shaft goes on foundation placer 8 and each further shaft on placer 0 of
            // the one below; the third is added after the elevator exists, and the elevator still
            // lists floors 0, 1 and 2.
            var foundation = Manager(game).PlaceConstructionObjectFromTemplate(template, ItemBasePool.GetItem("wood_foundation"));
            var shaft = ItemBasePool.GetItem("elevator_shaft");
            var floor0 = Manager(game).PlaceConstructionObjectOnSelectedPlacer(foundation.PartPlacers[8], shaft, 0f);
            var floor1 = Manager(game).PlaceConstructionObjectOnSelectedPlacer(floor0.PartPlacers[0], shaft, 0f);
            var elevator = Place<HouseElevatorController>(floor0, 0, "house_elevator");
            Manager(game).PlaceConstructionObjectOnSelectedPlacer(floor1.PartPlacers[0], shaft, 0f);
            Assert.Equal(new[] { 0, 1, 2 }, elevator.Floors.Keys.OrderBy(id => id));
            Assert.Equal(2, elevator.Floors[2].FloorId);

            // Floors lie 3 units apart at heights 0.5, 3.5 and 6.5; a call on floor 2 brings the
            // elevator to 6.5 within 4.5 seconds, and the down button takes it back to 0.5.
            elevator.Floors[2].Activator.Use();
            TestGame.Run(4.5f);
            Assert.Equal(6.5f, elevator.transform.position.y, 2);
            Assert.Equal(HouseElevatorState.Stop, elevator.State);
            elevator.GetComponent<HouseElevatorActivatedObject>().DownButton.Use();
            TestGame.Run(4.5f);
            Assert.Equal(0.5f, elevator.transform.position.y, 2);
            // Pressing stop one second after up does not halt it between floors: it ends at the
            // next floor, 3.5.
            elevator.GetComponent<HouseElevatorActivatedObject>().UpButton.Use();
            TestGame.Run(1f);
            elevator.GetComponent<HouseElevatorActivatedObject>().StopButton.Use();
            TestGame.Run(4f);
            Assert.Equal(3.5f, elevator.transform.position.y, 2);
            Assert.Equal(HouseElevatorState.Stop, elevator.State);

            // Destroying the middle shaft leaves only floor 0, so the floor above it is dropped
            // too.
            floor1.ManualDestroy();
            Assert.Equal(new[] { 0 }, elevator.Floors.Keys);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void ActivatorMirrorsAndSwitchesItsLinkedObject()
        {
            var game = TestGame.Start();
            // The lamp sits on the door's own object and both the lamp and the button link to the
            // door.
            var door = new GameObject("Door").AddComponent<Door>();
            var lamp = door.gameObject.AddComponent<DoorLamp>();
            var button = new GameObject("Button").AddComponent<InteractiveActivator>();
            lamp.LinkedObject = door;
            button.LinkedObject = door;
            door.SetState(true);
            new GameObject("Manager").AddComponent<ActivatedObjectsManager>().Init(game);
            // The door was set active before the manager's Init, yet the lamp is not lit; the
            // first Use through the button lights it and the second turns it off.
            Assert.False(lamp.Lit);

            button.Use();
            Assert.True(door.ActivatedState);
            Assert.True(lamp.Lit);
            button.Use();
            Assert.False(lamp.Lit);
        }
    }
}
