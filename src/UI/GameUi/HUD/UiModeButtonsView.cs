/*
 * Wires the inventory and craft buttons to the matching click handlers on the player's input
 * binder, once, at initialization.
 */
using Controllers.Characters.PlayerControllers;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiModeButtonsView : UiBaseWidget
    {
        public GameObject InventoryButton;
        public GameObject CraftButton;

        private PlayerViewController _player;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            UIEventListener.Get(InventoryButton).onClick += _player.InputController.InputPlayerBinder.InventoryButtonClicked;
            UIEventListener.Get(CraftButton).onClick += _player.InputController.InputPlayerBinder.CraftButtonClicked;
        }
    }
}
