using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.GlobalWorldScripts;
using UnityEngine;

namespace Controllers.Map
{
    /// <summary>
    /// The model of something in the global world (the player, a vehicle, a backpack): its place on
    /// the map and its position and rotation (Euler angles) in that place's scene. Each frame it
    /// ticks and tells its views "on_manual_update" with the frame time; when it is removed it
    /// tells them "on_manual_destroy".
    /// </summary>
    public class GlobalObjectController
    {
        protected GlobalWorldController _globalWorldController;

        public GlobalObjectController(GlobalWorldController globalWorldController)
        {
            _globalWorldController = globalWorldController;
            ModelViewEventLink = new ModelViewEventLink();
        }

        public GlobalMapPlace CurrentPlaceOnGlobalMap { get; protected set; }

        public Vector3 LocalPosition { get; protected set; }

        /// <summary>
        /// The position in the global world, from GlobalMapPlace.LocalToGlobalPosition.
        /// </summary>
        public Vector3 GlobalPosition { get; protected set; }

        public Vector3 LocalRotation { get; protected set; }

        public ModelViewEventLink ModelViewEventLink { get; private set; }

        public GlobalWorldController GetWorldController()
        {
            return _globalWorldController;
        }

        public void UpdateLocalPosition(Vector3 position, Vector3 rotation)
        {
            LocalPosition = position;
            LocalRotation = rotation;
        }

        public void ManualUpdate(float deltaTime)
        {
            OnManualUpdate(deltaTime);
            ModelViewEventLink.Publish("on_manual_update", deltaTime);
        }

        public void ManualDestroy()
        {
            ModelViewEventLink.Publish("on_manual_destroy", null);
        }

        protected virtual void OnManualUpdate(float deltaTime)
        {
        }
    }
}
