using Models.FactoryManager;
using Tools.WorkWithFiles;

namespace Models.Items
{
    /// <summary>
    /// An upgrade item: it raises the item it is made for to its upgrade level.
    /// </summary>
    public class UpgradeProperties
    {
        private readonly string _itemToUpgrade;

        public bool Initialized { get; private set; }
        public int UpgradeLevel { get; private set; }

        public ItemBase ItemToUpgrade
        {
            get { return ItemBasePool.GetItem(_itemToUpgrade); }
        }

        public UpgradeProperties(JSONObject json)
        {
            if (json == null)
            {
                return;
            }

            Initialized = true;
            _itemToUpgrade = json.GetStringField("item_to_upgrade");
            UpgradeLevel = json.GetIntField("upgrade_level");
        }
    }
}
