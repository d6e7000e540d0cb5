namespace Controllers.World.Technics.TransportCustomization
{
    using Controllers.InventoryData;
    using Models;
    using Models.SaveModels;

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

        /// <summary>
        /// The saved items go into the trunk's own slots, so views of the trunk keep showing it.
        /// </summary>
        public void RestoreFromSaveModel(InventoryBaseSaveModel saveModel)
        {
            var savedInventory = new Inventory(saveModel);
            for (int index = 0; index < _inventory.Slots.Count && index < savedInventory.Slots.Count; index++)
            {
                _inventory.Slots[index] = savedInventory.Slots[index];
            }

            _inventory.NotifyChanged();
        }
    }
}
