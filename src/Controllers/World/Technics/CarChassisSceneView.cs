/*
 * Passes a car chassis model's four wheel models to the four wheel views assigned in the
 * inspector. Initialize must get a model with all wheels set, and every view field must be filled,
 * or the matching Initialize call fails.
 */
using Controllers.World.Technics.TransportCustomization;
using UnityEngine;

namespace Controllers.World.Technics
{
    public class CarChassisSceneView : MonoBehaviour
    {
        public VehicleWheelView WheelFrontRightView;
        public VehicleWheelView WheelFrontLeftView;
        public VehicleWheelView WheelRearRightView;
        public VehicleWheelView WheelRearLeftView;

        private CarChassisController _chassisModel;

        public void Initialize(CarChassisController chassisModel)
        {
            _chassisModel = chassisModel;
            InitializeWheelViews();
        }

        private void InitializeWheelViews()
        {
            // Each view is paired with the wheel at the same corner of the chassis.
            WheelFrontRightView.Initialize(_chassisModel.WheelFrontRight);
            WheelFrontLeftView.Initialize(_chassisModel.WheelFrontLeft);
            WheelRearRightView.Initialize(_chassisModel.WheelRearRight);
            WheelRearLeftView.Initialize(_chassisModel.WheelRearLeft);
        }
    }
}
