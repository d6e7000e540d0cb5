using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.Craft
{
    /// <summary>
    /// The player's craft panel, opened by the craft button and closed by its close button.
    /// </summary>
    public class CraftPanel : UiBasePlayerPanelView
    {
        [SerializeField]
        private GameObject _closeButton;

        protected override void OnInitialize()
        {
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            UIEventListener.Get(_closeButton).onClick += CloseButtonPressed;
            // The panel starts hidden; hiding it through Disable leaves the screen mode alone.
            Disable();
        }

        private void CloseButtonPressed(GameObject go)
        {
            Hide();
        }
    }
}
