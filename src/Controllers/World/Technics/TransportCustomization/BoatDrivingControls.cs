/*
 * Holds steering and acceleration values for a boat. Each ManualUpdate passes the acceleration to
 * the boat model's engine as its accelerator position, while steering is only stored and returned.
 * Initialize must run before ManualUpdate.
 */
namespace Controllers.World.Technics.TransportCustomization
{
    using Models;
    using Models.Vehicles.Physics;
    using UI.GameUi.HUD;

    using Controllers.World.Boats;

    using UnityEngine;

    public class BoatDrivingControls : MonoBehaviour
    {
        private SceneBoatViewController _sceneBoatViewController;

        public float SteeringValue { get; set; }

        public float AccelerationValue { get; set; }

        public void Initialize(SceneBoatViewController boatViewController)
        {
            _sceneBoatViewController = boatViewController;
        }

        public void ManualUpdate(float deltaTime)
        {
            _sceneBoatViewController.GetGlobalModel().BoatEngine.SetAcceleratorPosition(AccelerationValue);
        }

        public float GetSteeringValue()
        {
            return SteeringValue;
        }

        public float GetAccelerationValue()
        {
            return AccelerationValue;
        }
    }
}
