/*
 * Routes the HUD's button events to the parts of the player that act on them. The player and an
 * auto-aim command are looked up once, in the constructor, so the binder must be built after the
 * level's player exists, and it keeps acting on that same player afterwards. Press handlers get a
 * held flag and click handlers get only the button; no handler reads the button argument.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.PlayerControls.InputCommands;
using UnityEngine;

namespace Controllers.PlayerControls
{
    /// <summary>
    /// The handlers of the HUD's buttons: each passes the press on to the player's part that acts
    /// on it.
    /// </summary>
    public class InputPlayerBinder
    {
        private readonly PlayerViewController _player;
        private readonly AutoAimCommand _autoAimCommand;

        public InputPlayerBinder()
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            _autoAimCommand = new AutoAimCommand(GameManager.Instance);
        }

        public void UseButtonPressed(GameObject button, bool isPressed)
        {
            // The held flag is passed on, so the use action learns of both the press and the
            // release.
            _player.WorldInteractionController.ChangeUseButtonState(isPressed);
        }

        public void JumpButtonClicked(GameObject button)
        {
            _player.PlayerMovementController.Jump();
        }

        public void GetItemButtonClicked(GameObject button)
        {
            _player.WorldInteractionController.GetItemFromGroundButtonClicked();
        }

        public void AttackButtonPressed(GameObject button, bool isPressed)
        {
            // The press starts the attack and the release stops it, so both events must reach this
            // handler; a lost release would leave the attack running.
            if (isPressed)
            {
                _player.PlayerEquipmentController.AttackStarted();
            }
            else
            {
                _player.PlayerEquipmentController.AttackStopped();
            }
        }

        public void ReloadButtonClicked(GameObject button)
        {
            _player.PlayerEquipmentController.Reload();
        }

        public void AimButtonClicked(GameObject button)
        {
            // Aiming is the only action that goes through the command built with the game manager
            // and not through one of the player's controllers.
            _autoAimCommand.Run();
        }

        /// <summary>
        /// Rotate, grid and place all work on the equipment controller's placement preview, and
        /// placing builds whatever that preview currently shows.
        /// </summary>
        public void RotateButtonClicked(GameObject button)
        {
            _player.PlayerEquipmentController.RotatePlacementPreview();
        }

        public void GridButtonClicked(GameObject button)
        {
            _player.PlayerEquipmentController.SwitchGridMode();
        }

        public void PlaceButtonClicked(GameObject button)
        {
            _player.PlayerEquipmentController.PlaceFromPreview();
        }

        public void InventoryButtonClicked(GameObject button)
        {
            _player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.Show();
        }

        public void CraftButtonClicked(GameObject button)
        {
            _player.PlayerUiController.GameScreenView.CraftPanel.Show();
        }

        public void MapButtonClicked(GameObject button)
        {
            _player.PlayerUiController.GameScreenView.MapPanel.Show();
        }
    }
}
