/*
 * Input command that calls AutoAimChanged on the player's equipment controller, but only while
 * auto-aim is enabled and the player is not fully locked. The player is looked up once in the
 * constructor, so the command stays bound to that player.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.PlayerControls.InputCommands
{
    public class AutoAimCommand : BaseCommand
    {
        private PlayerViewController _playerViewController;

        public AutoAimCommand(GameManager gameManager) : base(gameManager)
        {
            _playerViewController = gameManager.DataManager.MainGameLogic.LevelManager.Player;
        }

        public override void Run(Vector2? value)
        {
            if (_playerViewController.PlayerMovementController.LockState == PlayerLockState.FullLock)
            {
                return;
            }
            if (_playerViewController.PlayerEquipmentController.AutoAimEnabled)
            {
                _playerViewController.PlayerEquipmentController.AutoAimChanged();
            }
        }
    }
}
