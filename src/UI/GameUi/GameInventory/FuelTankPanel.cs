using UI.UiBaseControllers;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The fuel tank's panel, shown as the "FuelTankPanel" custom panel with the tank as "model".
    /// </summary>
    public class FuelTankPanel : UiBasePanelView
    {
    }
}
