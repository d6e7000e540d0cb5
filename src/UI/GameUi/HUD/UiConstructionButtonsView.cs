using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The construction buttons: the plus and minus buttons, and the marker of the grid state; the
    /// rotate, grid and place buttons are wired to the player's input binder.
    /// </summary>
    public class UiConstructionButtonsView : UiBaseWidget
    {
        [SerializeField]
        private GameObject _plusButton;
        [SerializeField]
        private GameObject _minusButton;
        [SerializeField]
        private GameObject _gridMarker;
        [SerializeField]
        private GameObject _rotateButton;
        [SerializeField]
        private GameObject _gridButton;
        [SerializeField]
        private GameObject _placeButton;

        protected override void OnInitialize()
        {
            var inputPlayerBinder = GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder;
            UIEventListener.Get(_rotateButton).onClick += inputPlayerBinder.RotateButtonClicked;
            UIEventListener.Get(_gridButton).onClick += inputPlayerBinder.GridButtonClicked;
            UIEventListener.Get(_placeButton).onClick += inputPlayerBinder.PlaceButtonClicked;
        }

        public void EnablePlusMinusButton()
        {
            _plusButton.SetActive(true);
            _minusButton.SetActive(true);
        }

        public void DisalbePlusMinusButton()
        {
            _plusButton.SetActive(false);
            _minusButton.SetActive(false);
        }

        public void SetGridState(bool isEnabled)
        {
            _gridMarker.SetActive(isEnabled);
        }
    }
}
