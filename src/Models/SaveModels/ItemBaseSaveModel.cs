/*
 * Holds one item name; ListItemBaseSaveModel builds and reads these.
 */
namespace Models.SaveModels
{
    public class ItemBaseSaveModel
    {
        public string ItemName { get; private set; }

        public ItemBaseSaveModel(string itemName)
        {
            ItemName = itemName;
        }
    }
}
