/*
 * Oxygen meter that is visible only while the player's O2 level is below 100, showing the level as
 * a sprite fill. Init binds the player and starts hidden; Update does nothing until Init has run.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiOxygenLevelView : MonoBehaviour
    {
        public GameObject RootObj;
        public UISprite StateSprite;

        private PlayerViewController _playerViewController;
        /// <summary>
        /// Mirrors RootObj's active state, so SetActive is only called when the visibility actually
        /// changes.
        /// </summary>
        private bool _enabled;
        
        public void Init(PlayerViewController playerVC)
        {
            _playerViewController = playerVC;
            _enabled = false;
            RootObj.SetActive(false);
        }

        private void Update()
        {
            if (_playerViewController == null)
            {
                return;
            }
            var stat = _playerViewController.GlobalPlayer.PlayerStatsController.LiveStats.O2Level;
            // The threshold is the fixed value 100, not the stat's MaxValue.
            if (stat.CurrentValue < 100)
            {
                if (!_enabled)
                {
                    _enabled = true;
                    RootObj.SetActive(true);
                }
                StateSprite.fillAmount = stat.CurrentValue / stat.MaxValue;
            }
            else
            {
                if (_enabled)
                {
                    _enabled = false;
                    RootObj.SetActive(false);
                }
            }

        }
    }
}
