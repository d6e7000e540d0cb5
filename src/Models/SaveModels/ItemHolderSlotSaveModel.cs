/*
 * Wraps one slot's item for save models such as the fuel tank's cell slot, so an empty slot
 * survives a save and load.
 */
namespace Models.SaveModels
{
    /// <summary>
    /// A single slot's item; null PlacedItem for an empty slot.
    /// </summary>
    public class ItemHolderSlotSaveModel
    {
        public ItemHolderSaveModel PlacedItem { get; private set; }

        public ItemHolderSlotSaveModel(ItemHolderSaveModel placedItem)
        {
            PlacedItem = placedItem;
        }

        public ItemHolderSlotSaveModel(JSONObject json)
        {
            var placedItem = json["PlacedItem"];
            // A missing field and a JSON null both read back as an empty slot, matching the null
            // written for one.
            PlacedItem = placedItem == null || placedItem.IsNull ? null : new ItemHolderSaveModel(placedItem);
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("PlacedItem", PlacedItem == null ? null : PlacedItem.GetSerializedJson());
            return json;
        }
    }
}
