/*
 * Weapon HUD that initializes and enables its ammo sub-widget, then wires the reload, fire and aim
 * buttons to the player's input binder.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;
using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    public class UiWeaponViewHud : UiBaseWidget
    {
        public UiAmmoWidget AmmoWidget;
        public GameObject AimButton;

        [SerializeField]
        private GameObject _reloadButton;
        [SerializeField]
        private GameObject _fireButton;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            AmmoWidget.Initialize();
            AmmoWidget.Enable();

            UIEventListener.Get(_reloadButton).onClick += GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.ReloadButtonClicked;
            // Fire uses onPress instead of onClick, so the handler is called on both press and
            // release with the pressed state.
            UIEventListener.Get(_fireButton).onPress += GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.AttackButtonPressed;
            UIEventListener.Get(AimButton).onClick += GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.AimButtonClicked;
        }
    }
}
