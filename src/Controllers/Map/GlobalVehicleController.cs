using Controllers.World.GlobalWorldScripts;
using Models.SaveModels;
using Models.Transport;
using UnityEngine;

namespace Controllers.Map
{
    /// <summary>
    /// A vehicle's model in the global world: its template, its place and position, and the speed
    /// its scene view last reported.
    /// </summary>
    public class GlobalVehicleController : GlobalObjectController
    {
        public GlobalVehicleController(GlobalWorldController globalWorldController, VehicleTemplate vehicleTemplate)
            : base(globalWorldController)
        {
            VehicleTemplate = vehicleTemplate;
        }

        public VehicleTemplate VehicleTemplate { get; private set; }

        /// <summary>
        /// In km/h; 0 while nobody drives the vehicle.
        /// </summary>
        public float CurrentSpeed { get; private set; }

        public void SetData(GlobalMapPlace globalMapPlace, Vector3 position, Vector3 rotation)
        {
            CurrentPlaceOnGlobalMap = globalMapPlace;
            UpdateLocalPosition(position, rotation);
        }

        public void SetCurrentSpeed(float speed)
        {
            CurrentSpeed = speed;
        }

        /// <summary>
        /// The saved place is the scene's; the place of that name on the map is taken.
        /// </summary>
        public virtual void RestoreFromSaveModel(VehicleSaveModel saveModel)
        {
            SetData(_globalWorldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(saveModel.SceneName),
                saveModel.Position, saveModel.Rotation);
        }

        public virtual VehicleSaveModel GetSaveModel()
        {
            return new VehicleSaveModel
            {
                Name = VehicleTemplate.Name,
                SceneName = CurrentPlaceOnGlobalMap.PlaceData.SceneName,
                Position = LocalPosition,
                Rotation = LocalRotation
            };
        }
    }
}
