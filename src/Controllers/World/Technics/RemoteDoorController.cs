/*
 * A switch that, on Use, calls Activate on its linked EnvironmentRotatedDoor, toggling it even
 * when that door ignores direct use; with no linked door it does nothing but still returns true.
 */
namespace Controllers.World.Technics
{
    using Controllers.Characters.PlayerControllers;
    using Models.Interactive.Interfaces;
    using UnityEngine;

    public class RemoteDoorController : MonoBehaviour, IBaseInteractive
    {
        [SerializeField]
        private EnvironmentRotatedDoor _slaveDoorController;

        public bool Use(PlayerViewController pvc = null)
        {
            if (_slaveDoorController != null)
            {
                _slaveDoorController.Activate();
            }

            return true;
        }

        public bool IsUsing()
        {
            return false;
        }
    }
}
