using System.Collections.Generic;
using Controllers.InventoryData;

namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// Something that holds inventories of its own; its owner saves them and gives them back on a
    /// load.
    /// </summary>
    public interface IInventoryThing
    {
        List<Inventory> GetInventoryList();

        void SetInventoryList(List<Inventory> inventoryList);
    }
}
