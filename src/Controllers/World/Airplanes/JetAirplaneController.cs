using UnityEngine;

namespace Controllers.World.Airplanes
{
    /// <summary>
    /// A jet airplane of a scripted scene: its chassis, driven by the chassis animator's states,
    /// its lights and its engines.
    /// </summary>
    public class JetAirplaneController : MonoBehaviour
    {
        private const string CHASSIS_DOWN_STATE = "ChassisDown";
        private const string CHASSIS_UP_STATE = "ChassisUp";

        public Animator ChassisAnimator;
        public AirplaneLightController LightController;
        public AirplaneEnginesController EnginesController;

        /// <summary>
        /// Puts the chassis down at once, at the end of its down state.
        /// </summary>
        public void ChassisInstantDown()
        {
            ChassisAnimator.Play(CHASSIS_DOWN_STATE, 0, 1f);
        }

        public void ChassisUp()
        {
            ChassisAnimator.Play(CHASSIS_UP_STATE, 0, 0f);
        }
    }
}
