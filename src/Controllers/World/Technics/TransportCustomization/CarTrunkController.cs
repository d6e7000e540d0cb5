namespace Controllers.World.Technics.TransportCustomization
{
    using Controllers.InventoryData;
    using Models;

    /// <summary>
    /// A car's trunk: a storage inventory with the size and panel layout of its template.
    /// </summary>
    public class CarTrunkController
    {
        private readonly Inventory _inventory;

        public StorageObjectTemplate StorageObjectTemplate { get; private set; }

        public CarTrunkController(StorageObjectTemplate storageObjectTemplate)
        {
            StorageObjectTemplate = storageObjectTemplate;
            _inventory = new Inventory(storageObjectTemplate.SlotsCount);
        }

        public Inventory GetInventory()
        {
            return _inventory;
        }
    }
}
