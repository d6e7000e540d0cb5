using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.Effects
{
    /// <summary>
    /// Shakes the player's view with the steps of its movement.
    /// </summary>
    public class CameraShaking : MonoBehaviour
    {
        private PlayerMovementController _movementController;

        public void Initialize(PlayerMovementController movementController)
        {
            _movementController = movementController;
        }
    }
}
