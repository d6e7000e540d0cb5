namespace Controllers.World.Technics.TransportCustomization
{
    using UnityEngine;

    /// <summary>
    /// The scene view of one wheel, tied to its wheel part in the chassis.
    /// </summary>
    public class VehicleWheelView : MonoBehaviour
    {
        private TechPartController _wheel;

        public void Initialize(TechPartController wheel)
        {
            _wheel = wheel;
        }
    }
}
