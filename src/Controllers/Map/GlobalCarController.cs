using Controllers.World.GlobalWorldScripts;
using Controllers.World.Technics.TransportCustomization;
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

        protected override void OnManualUpdate(float deltaTime)
        {
            EngineController.ManualUpdate(deltaTime);
        }
    }
}
