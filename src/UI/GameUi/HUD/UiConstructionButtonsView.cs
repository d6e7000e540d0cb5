using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The construction buttons: the plus and minus buttons, and the marker of the grid state.
    /// </summary>
    public class UiConstructionButtonsView : UiBaseWidget
    {
        [SerializeField]
        private GameObject _plusButton;
        [SerializeField]
        private GameObject _minusButton;
        [SerializeField]
        private GameObject _gridMarker;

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
