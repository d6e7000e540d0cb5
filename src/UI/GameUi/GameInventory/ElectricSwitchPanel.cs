using UI.UiBaseControllers;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// A switch's panel, shown as the "ElectricSwitchPanel" custom panel with the switch as
    /// "switch_interactive".
    /// </summary>
    public class ElectricSwitchPanel : UiBasePanelView
    {
    }
}
