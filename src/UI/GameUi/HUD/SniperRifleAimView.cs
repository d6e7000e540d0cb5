using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The sniper rifle's scope view, shown while aiming with it.
    /// </summary>
    public class SniperRifleAimView : UiBaseWidget
    {
    }
}
