/*
 * Adapts the EVP vehicle components on the same GameObject to ICarPhysicsAdapter. Awake fetches
 * VehicleController and VehicleAudio, the input setters write straight into the controller, and
 * the getters read speed and engine RPM back.
 */
namespace Controllers.World.Technics
{
    using global::EVP;
    using UnityEngine;

    public class EvpCarPhysicsAdapter : MonoBehaviour, ICarPhysicsAdapter
    {   
        public float GetCurrentSpeedInKph()
        {
            // The controller's speed is in metres per second; 10 m/s is reported as 36 km/h.
            return VehicleContr.speed * 3.6f;
        }

        public float GetCurrentEngineRpm()
        {
            // RPM comes from the audio component's simulated value, not from the physics
            // controller.
            return VehicleAudio.simulatedEngineRpm;
        }

        public void SetSteerInput(float steerInput)
        {
            VehicleContr.steerInput = steerInput;
        }

        public void SetThrottleInput(float throttleInput)
        {
            VehicleContr.throttleInput = throttleInput;
        }

        public void SetBrakeInput(float brakeInput)
        {
            VehicleContr.brakeInput = brakeInput;
        }

        public VehicleAudio VehicleAudio { get; set; }

        public VehicleController VehicleContr { get; set; }

        /// <summary>
        /// Both components must sit on this GameObject, because GetComponent gives null otherwise.
        /// </summary>
        private void Awake()
        {
            VehicleContr = gameObject.GetComponent<VehicleController>();
            VehicleAudio = gameObject.GetComponent<VehicleAudio>();
        }
    }
}
