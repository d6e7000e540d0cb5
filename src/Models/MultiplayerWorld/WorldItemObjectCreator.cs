using Controllers;
using Controllers.World.Base;
using Models.FactoryManager;
using Models.Items;
using UnityEngine;

namespace Models.MultiplayerWorld
{
    /// <summary>
    /// Puts items into the world as world items, from the item's prefab or its default spawn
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
            string prefabName = item.PrefabsProperties.Initialized && !string.IsNullOrEmpty(item.PrefabsProperties.Prefab)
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
