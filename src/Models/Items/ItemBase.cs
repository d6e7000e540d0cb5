/*
 * Builds an item template from its entry in the item data, handing the whole entry to
 * BaseProperties and each named sub-object to its matching group. Every group except
 * BaseProperties handles null data itself, so a single entry can fill several roles, such as a
 * weapon that is also craftable. Names[0] is what saves write and what ItemBasePool.GetItem is
 * given on a load.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.Items
{
    /// <summary>
    /// An item template from the item data file. Names[0] is the item's key; every property group
    /// is present, with Initialized false where the data has none. ItemBaseNull stands for a missing
    /// item.
    /// </summary>
    public class ItemBase : TemplateBase
    {
        /// <summary>
        /// Code elsewhere compares against this instance by reference to spot a missing item;
        /// ItemProcessStatus.GetSaveModel, for example, writes it as an empty string instead of
        /// reading its Names[0].
        /// </summary>
        public static readonly ItemBase ItemBaseNull = new ItemBase(new JSONObject());

        public List<string> Names { get; private set; }
        public BaseProperties BaseProperties { get; private set; }
        public PrefabsProperties PrefabsProperties { get; private set; }
        public CraftProperties CraftProperties { get; private set; }
        public ConsumableProperties ConsumableProperties { get; private set; }
        public ConditionProperties ConditionProperties { get; private set; }
        public LootItemsProperties LootItemsProperties { get; private set; }
        public WeaponProperties Weapon { get; private set; }
        public UpgradeProperties UpgradeProperties { get; private set; }
        public ConstructionProperties Construction { get; private set; }

        public ItemBase(JSONObject json)
        {
            Names = json.GetListStringField("names");
            BaseProperties = new BaseProperties(json);
            PrefabsProperties = new PrefabsProperties(json["prefabs"]);
            CraftProperties = new CraftProperties(json["craft"]);
            ConsumableProperties = new ConsumableProperties(json["consumable"]);
            ConditionProperties = new ConditionProperties(json["condition"]);
            LootItemsProperties = new LootItemsProperties(json["loot_items"]);
            Weapon = new WeaponProperties(json["weapon"]);
            UpgradeProperties = new UpgradeProperties(json["upgrade"]);
            Construction = new ConstructionProperties(json["construction"]);
        }

        public override string ToString()
        {
            // Falls back to "null_item" when there are no names, so printing an item never indexes
            // an empty list.
            return Names.Count > 0 ? Names[0] : "null_item";
        }
    }
}
