/*
 * Reads the shared fields of an item straight from the item's own top-level entry, not from a
 * nested group, so unlike the other property groups it has no Initialized flag and exists for
 * every item, ItemBaseNull included.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class BaseProperties
    {
        public string LocalizedName { get; private set; }
        public string Icon { get; private set; }
        public int MaxInSlot { get; private set; }
        public float DamagePoints { get; private set; }
        public string DefaultSpawnPrefab { get; private set; }

        public BaseProperties(JSONObject json)
        {
            LocalizedName = json.GetStringField("localized_name");
            Icon = json.GetStringField("icon");
            MaxInSlot = json.GetIntField("max_in_slot");
            DamagePoints = json.GetFloatField("damage_points");
            DefaultSpawnPrefab = json.GetStringField("default_spawn_prefab");
        }
    }
}
