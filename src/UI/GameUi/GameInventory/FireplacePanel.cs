using Controllers.InventoryData;
using UI.UiBaseControllers;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The fireplace's panel, shown as the "FireplacePanel" custom panel with the fireplace as
    /// "startable_object", and the fuel inventory the fireplace gives it.
    /// </summary>
    public class FireplacePanel : UiBasePanelView
    {
        public Inventory FuelInventory { get; private set; }

        public Inventory ResultInventory { get; private set; }

        /// <summary>
        /// A fireplace makes nothing, so its result inventory is null.
        /// </summary>
        public void SetInventories(Inventory fuelInventory, Inventory resultInventory)
        {
            FuelInventory = fuelInventory;
            ResultInventory = resultInventory;
        }
    }
}
