namespace Controllers.World.Technics.TransportCustomization
{
    using UnityEngine;

    /// <summary>
    /// Sets a car that lies on its side or roof upright again, keeping its heading.
    /// </summary>
    public class CarResetRotationController : MonoBehaviour
    {
        /// <summary>
        /// A car whose up axis points less than this far up (about 60 degrees of tilt) counts as
        /// flipped.
        /// </summary>
        private const float MIN_UP_DOT = 0.5f;

        /// <summary>
        /// The upright car is lifted this far, so it does not start inside the ground.
        /// </summary>
        private const float LIFT_HEIGHT = 1f;

        private Transform _carTransform;

        public void Initialize(Transform carTransform)
        {
            _carTransform = carTransform;
        }

        /// <summary>
        /// Returns true when the car was flipped and has been set upright.
        /// </summary>
        public bool Respawn()
        {
            if (_carTransform.up.y >= MIN_UP_DOT)
            {
                return false;
            }

            // The heading is the forward axis laid flat; a car standing on its nose keeps the
            // world's forward.
            Vector3 heading = _carTransform.forward;
            heading.y = 0f;
            if (heading.sqrMagnitude < 0.001f)
            {
                heading = Vector3.forward;
            }

            _carTransform.position = _carTransform.position + Vector3.up * LIFT_HEIGHT;
            _carTransform.rotation = Quaternion.LookRotation(heading);
            return true;
        }
    }
}
