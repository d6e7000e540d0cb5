/*
 * Displays a reward as an icon and a count. ShowItem writes the count as plain text and sets the
 * sprite by name through GameHelper.SetSprite.
 */
using UnityEngine;
using UI.GameUi.HUD;
using UI.UiHelpScripts;
using UI.UiBaseControllers;

namespace UI.GameUi.GameWidgets
{
    public class UiRewardWidget : UiBaseWidget
    {
        [SerializeField]
        private UILabel _countLabel;
        [SerializeField]
        private UISprite _icon;

        public void ShowItem(string itemIcon, int count)
        {
            _countLabel.text = count.ToString();
            GameHelper.SetSprite(_icon, itemIcon);
        }
    }
}
