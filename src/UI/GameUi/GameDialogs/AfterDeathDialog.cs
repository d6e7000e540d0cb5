using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    /// <summary>
    /// The dialog shown after the player's death, once the player is back at the respawn point; the
    /// close button closes it.
    /// </summary>
    public class AfterDeathDialog : UiBasePanelView
    {
        public GameObject CloseButton;

        protected override void OnInitialize()
        {
            UIEventListener.Get(CloseButton).onClick += OnCloseClicked;
        }

        private void OnCloseClicked(GameObject button)
        {
            Hide();
            Destroy(gameObject);
        }
    }
}
