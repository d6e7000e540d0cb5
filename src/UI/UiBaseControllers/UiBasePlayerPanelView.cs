using Controllers.Characters.PlayerControllers;

namespace UI.UiBaseControllers
{
    /// <summary>
    /// A panel of the player's own (inventory, craft, map). By default it puts the game screen in
    /// the inventory mode, which hides the HUD and locks movement, while it shows.
    /// </summary>
    public class UiBasePlayerPanelView : UiBasePanelView
    {
        private const string PanelScreenMode = "HUD_Inventory";

        public PlayerViewController Player { get; protected set; }

        protected override void OnShow()
        {
            Player.PlayerUiController.GameScreenView.SetScreenModeIfItsNotEqualsCurrent(PanelScreenMode);
            GameManager.DisplayManager.AddActiveView(this);
        }

        /// <summary>
        /// The screen goes back to the mode it had before only when it is still in the panel's
        /// mode, so hiding a hidden panel changes nothing on the screen.
        /// </summary>
        protected override void OnHide()
        {
            GameManager.DisplayManager.RemoveActiveView(this);
            var screen = Player.PlayerUiController.GameScreenView;
            if (screen.ScreenMode == PanelScreenMode)
            {
                screen.SwitchToPreviousScreenMode();
            }
        }
    }
}
