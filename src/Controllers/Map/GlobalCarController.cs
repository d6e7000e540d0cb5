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
            GasTank = new GasTankController(vehicleTemplate.StartFuel);
            EngineController = new GasEngineController(GasTank, vehicleTemplate.FuelPerSecond);
            Chassis = new CarChassisController();
            BodyController = new VehicleBodyController(vehicleTemplate, ModelViewEventLink);
            TrunkController = new CarTrunkController(vehicleTemplate.TrunkStorage);
        }

        public GasEngineController EngineController { get; private set; }

        public CarChassisController Chassis { get; private set; }

        public GasTankController GasTank { get; private set; }

        public VehicleBodyController BodyController { get; private set; }

        public CarTrunkController TrunkController { get; private set; }

        /// <summary>
        /// Besides the place and position, the fuel in the tank and the trunk's items.
        /// </summary>
        public override void RestoreFromSaveModel(VehicleSaveModel saveModel)
        {
            base.RestoreFromSaveModel(saveModel);
            if (saveModel.FuelSlot != null)
            {
                GasTank.FuelSlot.PlaceItem(new ItemHolderSlot(saveModel.FuelSlot).PlacedItem, true);
            }

            if (saveModel.Trunk != null)
            {
                TrunkController.RestoreFromSaveModel(saveModel.Trunk);
            }
        }

        public override VehicleSaveModel GetSaveModel()
        {
            var saveModel = base.GetSaveModel();
            saveModel.FuelSlot = GasTank.FuelSlot.GetModel();
            saveModel.Trunk = TrunkController.GetInventory().GetInventoryBaseSaveModel();
            return saveModel;
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            EngineController.ManualUpdate(deltaTime);
        }
    }
}
