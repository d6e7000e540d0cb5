/*
 * Creates the four wheel part slots in the constructor, so all of them exist as soon as the
 * chassis does; the setters are private, so the same slots stay with the chassis.
 */
namespace Controllers.World.Technics.TransportCustomization
{
    /// <summary>
    /// A car's chassis: its four wheels, each a part in a slot.
    /// </summary>
    public class CarChassisController
    {
        public TechPartController WheelFrontLeft { get; private set; }

        public TechPartController WheelFrontRight { get; private set; }

        public TechPartController WheelRearLeft { get; private set; }

        public TechPartController WheelRearRight { get; private set; }

        public CarChassisController()
        {
            // Each wheel gets its own key in the same "vehicle-part-" form as the engine's oil,
            // belt and spark plug slots.
            WheelFrontLeft = new TechPartController("vehicle-part-wheel_front_left");
            WheelFrontRight = new TechPartController("vehicle-part-wheel_front_right");
            WheelRearLeft = new TechPartController("vehicle-part-wheel_rear_left");
            WheelRearRight = new TechPartController("vehicle-part-wheel_rear_right");
        }
    }
}
