using System;
using System.Collections.Generic;
using Controllers.Map;

namespace Controllers.World.GlobalWorldScripts
{
    /// <summary>
    /// The vehicle models of the global world. Views that show every vehicle take the existing
    /// ones from Vehicles and the later ones from OnVehicleCreate.
    /// </summary>
    public class TransportManager
    {
        public List<GlobalVehicleController> Vehicles { get; private set; }

        public Action<GlobalVehicleController> OnVehicleCreate;

        public TransportManager()
        {
            Vehicles = new List<GlobalVehicleController>();
        }

        public void AddVehicle(GlobalVehicleController vehicle)
        {
            Vehicles.Add(vehicle);
            if (OnVehicleCreate != null)
            {
                OnVehicleCreate(vehicle);
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            for (int i = 0, count = Vehicles.Count; i < count; i++)
            {
                Vehicles[i].ManualUpdate(deltaTime);
            }
        }
    }
}
