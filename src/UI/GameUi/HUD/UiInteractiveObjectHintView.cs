/*
 * Hint widget that writes the given text straight into its label.
 */
using UnityEngine;
using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    public class UiInteractiveObjectHintView : UiBaseWidget
    {
        [SerializeField]
        private UILabel _hintTextLabel;

        public void SetText(string textToShow)
        {
            _hintTextLabel.text = textToShow;
        }
    }
}
