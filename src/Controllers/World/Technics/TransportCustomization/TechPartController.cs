namespace Controllers.World.Technics.TransportCustomization
{
    using Controllers.InventoryData;

    /// <summary>
    /// A vehicle part that is an item in a slot (the engine's oil, belts and spark plugs, a wheel).
    /// </summary>
    public class TechPartController
    {
        /// <summary>
        /// The localisation key of the part's name.
        /// </summary>
        public string LocalizedName { get; private set; }

        public ItemHolderSlot TechPartSlot { get; private set; }

        public TechPartController(string localizedName)
        {
            LocalizedName = localizedName;
            TechPartSlot = new ItemHolderSlot();
        }
    }
}
