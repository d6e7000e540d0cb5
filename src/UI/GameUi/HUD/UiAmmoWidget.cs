using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The ammunition of the weapon in hand, shown with the weapon controls.
    /// </summary>
    public class UiAmmoWidget : UiBaseWidget
    {
    }
}
