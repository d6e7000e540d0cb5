using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The state of the player's base building on the HUD.
    /// </summary>
    public class UiBaseBuildingStateInfo : UiBaseWidget
    {
    }
}
