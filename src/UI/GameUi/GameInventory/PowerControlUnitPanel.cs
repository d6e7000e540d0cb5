using UI.UiBaseControllers;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The power unit's panel, shown as the "PowerControlUnitPanel" custom panel with the unit as
    /// "model".
    /// </summary>
    public class PowerControlUnitPanel : UiBasePanelView
    {
    }
}
