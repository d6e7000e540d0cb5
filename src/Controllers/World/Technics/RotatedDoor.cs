/*
 * Toggles a door between open and closed by playing the Door_Open or Door_Close clip on its legacy
 * Animation component, which is fetched on first use and cached.
 */
namespace Controllers.World.Technics
{
    using Controllers.Characters.PlayerControllers;
    using Models.Interactive.Interfaces;
    using UnityEngine;

    public class RotatedDoor: MonoBehaviour, IBaseInteractive
    {
        private Animation _animation;
        private bool _isOpened;

        public bool Use(PlayerViewController pvc = null)
        {
            if (_animation == null)
            {
                _animation = GetComponent<Animation>();
            }

            // The flag flips on every Use, so uses alternate open and close whether or not the
            // previous clip finished.
            if (!_isOpened)
            {
                _animation.Play("Door_Open");
                _isOpened = true;
            }
            else
            {
                _animation.Play("Door_Close");
                _isOpened = false;
            }
            return true;
        }
    }
}
