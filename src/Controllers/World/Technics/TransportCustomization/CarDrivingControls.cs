namespace Controllers.World.Technics.TransportCustomization
{
    using UnityEngine;

    /// <summary>
    /// Car input holder. The car HUD sets the steering, acceleration and brake values; each tick
    /// they go to the car's physics, the acceleration only while the engine runs.
    /// </summary>
    public class CarDrivingControls : MonoBehaviour
    {
        private SceneCarViewController _carViewController;

        public float SteeringValue { get; set; }

        public float AccelerationValue { get; set; }

        public float BrakeValue { get; set; }

        /// <summary>
        /// Call this before ManualUpdate, which goes through the car view's physics and model.
        /// </summary>
        public void Initialize(SceneCarViewController carViewController)
        {
            _carViewController = carViewController;
        }

        public void ManualUpdate(float deltaTime)
        {
            bool engineWorking = _carViewController.GetGlobalModel().EngineController.IsWorking;
            ICarPhysicsAdapter physics = _carViewController.CarPhysicsController;
            physics.SetSteerInput(SteeringValue);
            physics.SetThrottleInput(engineWorking ? AccelerationValue : 0f);
            physics.SetBrakeInput(BrakeValue);
        }

        /// <summary>
        /// Releases the throttle and steering and holds the brake, so a car without a driver stands.
        /// </summary>
        public void StopCar()
        {
            ICarPhysicsAdapter physics = _carViewController.CarPhysicsController;
            physics.SetSteerInput(0f);
            physics.SetThrottleInput(0f);
            physics.SetBrakeInput(1f);
        }
    }
}
