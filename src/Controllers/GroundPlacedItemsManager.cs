/*
 * Owns the items placed on the ground. It spawns them from item templates or save models under one
 * root object, registers each live one in PlacedItems with its first name, and turns that registry
 * back into save models. Initialize must run first, since it creates the root that every spawned
 * item is parented to. A gravity setting is stored and pushed to all registered items, and new
 * template placements adopt it. Saved items that fail to load fall back to a template placement,
 * and those found below Y 0 go to the inbox instead of being registered.
 */
using Controllers.World;
using DebugTools;
using Models;
using Models.Interactive;
using Models.Items;
using Models.MultiplayerWorld;
using Models.SaveModels;
using System;
using System.Collections.Generic;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers
{
    public class GroundPlacedItemsManager : MonoBehaviour
    {
        private GameObject _groundItemsRoot;
        private PlayerConstructionsManager _playerConstructionsManager;
        /// <summary>
        /// Keyed by the placed object; Dictionary.Add throws if the same object is registered
        /// twice.
        /// </summary>
        public Dictionary<GroundPlacedBase, string> PlacedItems = new Dictionary<GroundPlacedBase, string>();

        /// <summary>
        /// The gravity option last applied: items placed or set down afterwards take it too.
        /// </summary>
        public bool UseGroundPlacedRigidbody { get; private set; }

        public void Initialize(PlayerConstructionsManager playerConstructionsManager)
        {
            _playerConstructionsManager = playerConstructionsManager;
            _groundItemsRoot = AssetResourcesManager.CreateEmptyGameObject("GroundPlacedItemsRoot", null);
        }

        /// <summary>
        /// Position and rotation are set before Initialize, and then the current gravity setting is
        /// applied. Returns null, and registers nothing, when the template has no spawnable prefab.
        /// </summary>
        public GroundPlacedBase PlaceGroundPlacedObjectFromTemplate(ItemBase itemBase, Vector3 position, Vector3 eulerAngles)
        {
            var newGroundPlacedObject = SpawnGroundPlacedItem(itemBase);
            if (newGroundPlacedObject != null)
            {
                newGroundPlacedObject.CachedTransform.position = position;
                newGroundPlacedObject.CachedTransform.eulerAngles = eulerAngles;
                newGroundPlacedObject.Initialize(itemBase);
                newGroundPlacedObject.UpdateRigidbodyState(UseGroundPlacedRigidbody);
                PlacedItems.Add(newGroundPlacedObject, newGroundPlacedObject.BaseItem.Names[0]);
            }
            return newGroundPlacedObject;
        }

        private GroundPlacedBase SpawnGroundPlacedItem(ItemBase itemBase)
        {
            // The null-object item, or an item with no prefab name, spawns nothing.
            if (itemBase != ItemBase.ItemBaseNull && !string.IsNullOrEmpty(itemBase.PrefabsProperties.Prefab))
            {
                var newObject = AssetResourcesManager.InstantiateFromReference(itemBase.PrefabsProperties.Prefab, _groundItemsRoot, false);
                var newGroundPlacedObject = newObject.GetComponent<GroundPlacedBase>();
                WorldObjectsPool.AddGroundPlacedItem(newGroundPlacedObject, -1);
                return newGroundPlacedObject;
            }
            return null;
        }

        public void PlaceSavedItems(List<GroundItemSaveModel> items)
        {
            // A null list is treated as nothing saved.
            if (items == null)
                return;
            foreach (var item in items)
            {
                var itemBase = FactoryManager.ItemBasePool.GetItem(item.TemplateName);
                var groundPlacedObject = SpawnGroundPlacedItem(itemBase);
                if (groundPlacedObject != null)
                {
                    try
                    {
                        groundPlacedObject.SetModel(item);
                    }
                    catch (Exception e)
                    {
                        // A save model that throws is logged and its half-built object destroyed.
                        // The item is then recreated from its template with default data at the
                        // saved position and rotation, and the rest of the list continues.
                        Debug.LogError(e);
                        Destroy(groundPlacedObject.gameObject);
                        TryPlaceWithDefaultData(itemBase, item);
                        continue;
                    }
                    // An item that ends up below Y 0 hands its contents and itself to the inbox
                    // and is destroyed instead of being registered.
                    if (groundPlacedObject.CachedTransform.position.y < 0)
                        groundPlacedObject.AddAllItemsAndSelfToInboxAndDestroy();
                    else
                        PlacedItems.Add(groundPlacedObject, groundPlacedObject.BaseItem.Names[0]);
                }
            }
        }

        /// <summary>
        /// Unknown objects are ignored; the object itself is not destroyed here.
        /// </summary>
        public void RemoveGroundPlacedItem(GroundPlacedBase groundPlaced)
        {
            if (PlacedItems.ContainsKey(groundPlaced))
                PlacedItems.Remove(groundPlaced);
        }

        public List<GroundItemSaveModel> GetItemsToSerialize()
        {
            var itemsToSerialize = new List<GroundItemSaveModel>();
            foreach (var item in PlacedItems)
            {
                // Destroyed Unity objects compare equal to null, so entries for removed objects
                // are skipped.
                if (item.Key == null)
                    continue;
                var groundPlaced = item.Key;
                var saveModel = groundPlaced.GetModel() as GroundItemSaveModel;
                itemsToSerialize.Add(saveModel);
            }
            return itemsToSerialize;
        }

        public void ManualDestroy()
        {
            // Items are spawned under the root, so destroying it removes them along with the
            // manager.
            if (_groundItemsRoot != null)
                Destroy(_groundItemsRoot);
            Destroy(gameObject);
        }

        /// <summary>
        /// Stores the setting for later placements and applies it to every registered item now.
        /// </summary>
        public void ApplyGravitySetting(bool useGroundplacedRigidbody)
        {
            UseGroundPlacedRigidbody = useGroundplacedRigidbody;
            foreach (var item in PlacedItems)
            {
                item.Key.UpdateRigidbodyState(useGroundplacedRigidbody);
            }
        }

        /// <summary>
        /// A failure in the fallback is only logged, so one bad save entry cannot stop
        /// PlaceSavedItems.
        /// </summary>
        private void TryPlaceWithDefaultData(ItemBase itemBase, GroundItemSaveModel saveModel)
        {
            try
            {
                if (itemBase != ItemBase.ItemBaseNull && saveModel != null)
                    PlaceGroundPlacedObjectFromTemplate(itemBase, saveModel.Position, saveModel.Rotation);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}
