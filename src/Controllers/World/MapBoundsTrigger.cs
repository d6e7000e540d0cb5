/*
 * When a collider carrying PlayerLegsObject enters this trigger, calls the player's map button
 * handler with a null argument, just as pressing the map button would.
 */
using UnityEngine;

namespace Controllers.World
{
    public class MapBoundsTrigger : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            PlayerLegsObject playerLegsObject = other.GetComponent<PlayerLegsObject>();
            if (playerLegsObject != null)
            {
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.MapButtonClicked(null);
            }
        }
    }
}
