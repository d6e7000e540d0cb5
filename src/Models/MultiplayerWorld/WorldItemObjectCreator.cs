using Controllers;
using Controllers.World.Base;
using Models.FactoryManager;
using Models.Items;
using UnityEngine;

namespace Models.MultiplayerWorld
{
    /// <summary>
    /// Puts items into the world as world items, from the item's default spawn prefab or else its
    /// prefab.
    /// </summary>
    public class WorldItemObjectCreator : MonoBehaviour
    {
        private GameObject _itemsRoot;

        public void Initialize()
        {
            _itemsRoot = AssetResourcesManager.CreateEmptyGameObject("DroppedItemsRoot");
        }

        public WorldItem DropOnGround(ItemBase item, int amount, Vector3 position)
        {
            // The default spawn prefab is the item lying loose; the item's own prefab may be the
            // object it builds, such as a construction piece.
            string prefabName = string.IsNullOrEmpty(item.BaseProperties.DefaultSpawnPrefab)
                ? item.PrefabsProperties.Prefab
                : item.BaseProperties.DefaultSpawnPrefab;
            var worldItem = AssetResourcesManager.InstantiateFromReference(prefabName, _itemsRoot).GetComponent<WorldItem>();
            worldItem.transform.position = position;
            // The item's name is its pool key, also for the shared prefab.
            worldItem.ItemType = item.Names[0];
            worldItem.Initialize(ItemHolderFactory.GetItem(item.Names[0], amount));
            return worldItem;
        }

        public void ManualDestroy()
        {
            Destroy(_itemsRoot);
            Destroy(gameObject);
        }
    }
}
