/*
 * Builds vehicle models from the new-game file or from saved models, keeps them in Vehicles in the
 * order they were made, and ticks them every frame. GetSaveModels writes them back out in that
 * same order. Every addition goes through AddVehicle, which puts the vehicle into the list before
 * firing OnVehicleCreate.
 */
using System;
using System.Collections.Generic;
using Controllers.MainManagers.ModelsManager;
using Controllers.Map;
using Models.SaveModels;
using Models.Transport;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.World.GlobalWorldScripts
{
    /// <summary>
    /// The vehicle models of the global world. Views that show every vehicle take the existing
    /// ones from Vehicles and the later ones from OnVehicleCreate.
    /// </summary>
    public class TransportManager
    {
        private readonly GlobalWorldController _globalWorldController;

        public List<GlobalVehicleController> Vehicles { get; private set; }

        public Action<GlobalVehicleController> OnVehicleCreate;

        public TransportManager(GlobalWorldController globalWorldController)
        {
            _globalWorldController = globalWorldController;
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

        /// <summary>
        /// A new game: the vehicles of Data/new_game.json, each a template name with the scene,
        /// position and rotation it starts at.
        /// </summary>
        public void SetNewGameData()
        {
            var vehicles = new JSONObject(Resources.Load<TextAsset>("Data/new_game").text)["vehicles"];
            // A null vehicles entry means the new game starts with no vehicles.
            if (vehicles == null)
            {
                return;
            }

            foreach (var vehicle in vehicles.list)
            {
                var vehicleController = CreateVehicle(vehicle.GetStringField("name"));
                // The scene name is looked up through the map place manager, which
                // GlobalWorldController creates before this manager. The vehicle is placed before
                // AddVehicle, so OnVehicleCreate listeners receive it already positioned.
                vehicleController.SetData(
                    _globalWorldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(vehicle.GetStringField("scene")),
                    vehicle.GetVector3Field("position"),
                    vehicle.GetVector3Field("rotation"));
                AddVehicle(vehicleController);
            }
        }

        public void RestoreFromSaveModel(List<VehicleSaveModel> saveModels)
        {
            foreach (var saveModel in saveModels)
            {
                // Only the template comes from the saved name; RestoreFromSaveModel then supplies
                // the rest of the saved state.
                var vehicleController = CreateVehicle(saveModel.Name);
                vehicleController.RestoreFromSaveModel(saveModel);
                AddVehicle(vehicleController);
            }
        }

        public List<VehicleSaveModel> GetSaveModels()
        {
            var saveModels = new List<VehicleSaveModel>();
            foreach (var vehicle in Vehicles)
            {
                saveModels.Add(vehicle.GetSaveModel());
            }

            return saveModels;
        }

        public void ManualUpdate(float deltaTime)
        {
            // The count is read once, so a vehicle added during the tick is first ticked on the
            // next one.
            for (int i = 0, count = Vehicles.Count; i < count; i++)
            {
                Vehicles[i].ManualUpdate(deltaTime);
            }
        }

        /// <summary>
        /// The model's class follows the template's vehicle type.
        /// </summary>
        private GlobalVehicleController CreateVehicle(string templateName)
        {
            // Find returns the first template with that name; a name with no template leaves this
            // null, and reading VehicleType from it then throws.
            var template = ModelsData.Vehicles.Find(vehicle => vehicle.Name == templateName);
            switch (template.VehicleType)
            {
                case VehicleType.Car:
                    return new GlobalCarController(_globalWorldController, template);
                case VehicleType.Boat:
                    return new GlobalBoatController(_globalWorldController, template);
                default:
                    // Any type other than Car or Boat gets the base vehicle model.
                    return new GlobalVehicleController(_globalWorldController, template);
            }
        }
    }
}
