namespace Controllers.World.Technics.TransportCustomization
{
    using Controllers.InventoryData;
    using Models.FactoryManager;

    /// <summary>
    /// A vehicle's fuel tank: the gasoline cells in its fuel slot. It holds as many cells as one
    /// slot of them does; a running engine burns the cells a part at a time.
    /// </summary>
    public class GasTankController
    {
        private const string GASOLINE_ITEM_NAME = "gasoline_cell";

        /// <summary>
        /// The part of the current cell already burnt, 0..1.
        /// </summary>
        private float _burntPart;

        public ItemHolderSlot FuelSlot { get; private set; }

        public int MaxFuelAmount { get; private set; }

        public GasTankController(int startFuel)
        {
            FuelSlot = new ItemHolderSlot();
            FuelSlot.AllowedItemNames = new[] { GASOLINE_ITEM_NAME };
            MaxFuelAmount = ItemBasePool.GetItem(GASOLINE_ITEM_NAME).BaseProperties.MaxInSlot;
            if (startFuel > 0)
            {
                AddFuel(startFuel);
            }
        }

        /// <summary>
        /// The gasoline cells left, less the burnt part of the current one.
        /// </summary>
        public float GetFuelAmount()
        {
            int cells = FuelSlot.HasItemAmount(GASOLINE_ITEM_NAME);
            return cells > 0 ? cells - _burntPart : 0f;
        }

        /// <summary>
        /// The tank's fill, 0..1.
        /// </summary>
        public float GetFillPercent()
        {
            return MaxFuelAmount > 0 ? GetFuelAmount() / MaxFuelAmount : 0f;
        }

        public bool HasFuel()
        {
            return FuelSlot.HasItemAmount(GASOLINE_ITEM_NAME) > 0;
        }

        /// <summary>
        /// Adds gasoline cells to those in the fuel slot. Cells beyond the tank's size are not
        /// refused here; the fuel dialog adds only what fits.
        /// </summary>
        public void AddFuel(int addCount)
        {
            int cells = FuelSlot.HasItemAmount(GASOLINE_ITEM_NAME) + addCount;
            FuelSlot.PlaceItem(ItemHolderFactory.GetItem(GASOLINE_ITEM_NAME, cells), true);
        }

        /// <summary>
        /// Burns the given part of a cell; each whole cell burnt leaves the slot.
        /// </summary>
        public void BurnFuel(float amount)
        {
            _burntPart += amount;
            while (_burntPart >= 1f && HasFuel())
            {
                _burntPart -= 1f;
                FuelSlot.RemoveItems(1, true);
            }

            if (HasFuel() == false)
            {
                _burntPart = 0f;
            }
        }
    }
}
