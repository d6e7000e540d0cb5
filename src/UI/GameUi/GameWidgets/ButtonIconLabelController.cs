/*
 * Holds the icon sprite and the label of one button for other code to set.
 */
using UnityEngine;
using UI.GameUi.HUD;

namespace UI.GameUi.GameWidgets
{
    public class ButtonIconLabelController : MonoBehaviour
    {
        public UISprite Icon;
        public UILabel Label;
    }
}
