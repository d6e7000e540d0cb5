using UI.UiBaseControllers;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// A colour lamp's panel, shown as the "RgbLampConsumerPanel" custom panel with the lamp as
    /// "rgbLamp" and its consumer as "consumer".
    /// </summary>
    public class RgbLampConsumerPanel : UiBasePanelView
    {
    }
}
