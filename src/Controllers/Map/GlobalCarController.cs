/*
 * Builds a car's model from its template, restores it from a save model and saves it back. Each
 * section of the save is handled on its own. The nine part slots go into one list whose order the
 * save and the restore share. Each tick is passed on to the engine alone.
 */
using System.Collections.Generic;
using Controllers.World.GlobalWorldScripts;
using Controllers.InventoryData;
using Controllers.World.Technics.TransportCustomization;
using Models.SaveModels;
using Models.Transport;

namespace Controllers.Map
{
    /// <summary>
    /// A car's model: its engine, chassis, gas tank, body and trunk, built from its template. The
    /// running engine burns fuel each tick.
    /// </summary>
    public class GlobalCarController : GlobalVehicleController
    {
        public GlobalCarController(GlobalWorldController globalWorldController, VehicleTemplate vehicleTemplate)
            : base(globalWorldController, vehicleTemplate)
        {
            // The tank is made first because the engine is given this tank to draw its fuel from.
            GasTank = new GasTankController(vehicleTemplate.StartFuel);
            EngineController = new GasEngineController(GasTank, vehicleTemplate.FuelPerSecond);
            Chassis = new CarChassisController();
            // The body publishes through the link the base constructor already made, so the car's
            // views hear the body's messages too.
            BodyController = new VehicleBodyController(vehicleTemplate, ModelViewEventLink);
            TrunkController = new CarTrunkController(vehicleTemplate.TrunkStorage);
        }

        public GasEngineController EngineController { get; private set; }

        public CarChassisController Chassis { get; private set; }

        public GasTankController GasTank { get; private set; }

        public VehicleBodyController BodyController { get; private set; }

        public CarTrunkController TrunkController { get; private set; }

        /// <summary>
        /// Besides the place and position, the fuel in the tank, the trunk's items, the body's
        /// condition and colour and the items in the part slots.
        /// </summary>
        public override void RestoreFromSaveModel(VehicleSaveModel saveModel)
        {
            base.RestoreFromSaveModel(saveModel);
            // A section is restored only when the save has it; a missing one keeps what the
            // constructor gave.
            if (saveModel.FuelSlot != null)
            {
                // A saved empty slot becomes ItemHolderNull, so placing it empties the tank's
                // slot; placing also notifies the slot's listeners.
                GasTank.FuelSlot.PlaceItem(new ItemHolderSlot(saveModel.FuelSlot).PlacedItem, true);
            }

            if (saveModel.Trunk != null)
            {
                TrunkController.RestoreFromSaveModel(saveModel.Trunk);
            }

            if (saveModel.PartSlots != null)
            {
                // The body is restored only in this branch, so a save without part slots leaves
                // the body as the template built it.
                BodyController.RestoreFromSaveModel(saveModel);
                var partSlots = GetPartSlots();
                // Slots are paired by index up to the shorter list: with 9 slots and 7 saved, the
                // paint and repair slots keep what they held, and extra saved entries are ignored.
                for (int index = 0; index < partSlots.Count && index < saveModel.PartSlots.Count; index++)
                {
                    partSlots[index].PlaceItem(new ItemHolderSlot(saveModel.PartSlots[index]).PlacedItem, true);
                }
            }
        }

        public override VehicleSaveModel GetSaveModel()
        {
            var saveModel = base.GetSaveModel();
            saveModel.FuelSlot = GasTank.FuelSlot.GetModel();
            saveModel.Trunk = TrunkController.GetInventory().GetInventoryBaseSaveModel();
            saveModel.BodyCondition = BodyController.Condition;
            saveModel.BodyColor = BodyController.BodyColor;
            saveModel.PartSlots = GetPartSlots().ConvertAll(slot => slot.GetModel());
            return saveModel;
        }

        /// <summary>
        /// The slots of the engine's parts, the wheels and the body, in the order they are saved in.
        /// </summary>
        private List<ItemHolderSlot> GetPartSlots()
        {
            return new List<ItemHolderSlot>
            {
                EngineController.OilPlacer.TechPartSlot,
                EngineController.BeltPlacer.TechPartSlot,
                EngineController.SparkPlugsPlacer.TechPartSlot,
                Chassis.WheelFrontLeft.TechPartSlot,
                Chassis.WheelFrontRight.TechPartSlot,
                Chassis.WheelRearLeft.TechPartSlot,
                Chassis.WheelRearRight.TechPartSlot,
                BodyController.PaintSlot,
                BodyController.RepairPartsSlot
            };
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            EngineController.ManualUpdate(deltaTime);
        }
    }
}
