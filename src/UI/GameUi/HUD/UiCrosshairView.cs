using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The crosshair in the middle of the screen.
    /// </summary>
    public class UiCrosshairView : UiBaseWidget
    {
    }
}
