using UI.UiBaseControllers;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The turret's panel, shown as the "TurretPanel" custom panel with the turret as "controller"
    /// and its ammo slot as "inventory".
    /// </summary>
    public class TurretPanel : UiBasePanelView
    {
    }
}
