/*
 * Builds a boat's model from its template: the base constructor sets up the shared vehicle state,
 * and the boat engine is made from the template's top speed alone.
 */
using Controllers.World.GlobalWorldScripts;
using Models.Transport;
using Models.Vehicles.Physics;

namespace Controllers.Map
{
    /// <summary>
    /// A boat's model: its engine, built from its template.
    /// </summary>
    public class GlobalBoatController : GlobalVehicleController
    {
        public GlobalBoatController(GlobalWorldController globalWorldController, VehicleTemplate vehicleTemplate)
            : base(globalWorldController, vehicleTemplate)
        {
            BoatEngine = new BoatEngine(vehicleTemplate.MaxSpeed);
        }

        public BoatEngine BoatEngine { get; private set; }
    }
}
