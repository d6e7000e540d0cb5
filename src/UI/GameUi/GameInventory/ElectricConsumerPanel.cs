using UI.UiBaseControllers;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// An electric consumer's panel, shown as the "ElectricConsumerPanel" custom panel with the
    /// consumer as "consumer".
    /// </summary>
    public class ElectricConsumerPanel : UiBasePanelView
    {
    }
}
