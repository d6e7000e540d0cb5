using Controllers.Characters.PlayerControllers;
using Controllers.World.Technics;
using UnityEngine;

namespace Controllers.World.GasStations
{
    /// <summary>
    /// A filling place at a gas station: a trigger zone that offers the fuel dialog when the car the
    /// player drives comes into it.
    /// </summary>
    public class FuelCarZoneController : MonoBehaviour
    {
        private PlayerViewController _player;

        /// <summary>
        /// Until this is called the zone ignores every car.
        /// </summary>
        public void Initialize(PlayerViewController player)
        {
            _player = player;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (_player == null)
            {
                return;
            }

            SceneCarViewController carView = other.GetComponentInParent<SceneCarViewController>();
            // Only the car the player sits in is offered fuel; parked cars pass unnoticed.
            if (carView != null && carView == _player.WorldInteractionController.CarViewController)
            {
                carView.ShowFuelDialog();
            }
        }
    }
}
