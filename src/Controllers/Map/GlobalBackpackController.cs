/*
 * Represents a dropped bag of items at a spot on one global map place, with a lifetime of up to
 * MAX_LIFE_TIME seconds. SetData starts a new bag, SetSaveModel rebuilds one from saved data, and
 * GetModel writes it back. OnManualUpdate counts the lifetime down and queues an expired bag with
 * the backpacks manager. PickUp hands every item to the player inventory and removes the bag.
 */
using System;
using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.World.Base;
using Controllers.World.GlobalWorldScripts;
using Models;
using Models.SaveModels;
using Models.SaveModels.Player;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.Map
{
    public class GlobalBackpackController : GlobalObjectController
    {
        /// <summary>
        /// SetData keeps the caller's list instance, while SetSaveModel builds a new list.
        /// </summary>
        private List<ItemHolder> _itemsInBackpack;

        /// <summary>
        /// Seconds left before the bag is queued for removal. This can start negative after loading
        /// an old save.
        /// </summary>
        private float _timeLeft;

        private const float MAX_LIFE_TIME = 3600f;

        public GlobalBackpackController(GlobalWorldController globalWorldController) : base(globalWorldController){}

        public void SetData(GlobalMapPlace globalMapPlace, Vector3 position, List<ItemHolder> items)
        {
            CurrentPlaceOnGlobalMap = globalMapPlace;
            LocalPosition = position;
            // The global position is always derived from the local one through the current map
            // place, so both are set together here and in UpdateLocalPosition.
            GlobalPosition = CurrentPlaceOnGlobalMap.LocalToGlobalPosition(position);
            _itemsInBackpack = items;

            _timeLeft = MAX_LIFE_TIME;
        }

        public void SetSaveModel(PlayerWorldBagSaveModel saveModel)
        {
            // The map place is looked up by the saved scene name, which GetModel writes from
            // PlaceData.SceneName.
            CurrentPlaceOnGlobalMap = _globalWorldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(saveModel.SceneName);
            LocalPosition = saveModel.Position;
            GlobalPosition = CurrentPlaceOnGlobalMap.LocalToGlobalPosition(LocalPosition);

            _itemsInBackpack = new List<ItemHolder>();

            foreach (ItemHolderSaveModel item in saveModel.SavedItems)
            {
                _itemsInBackpack.Add(FactoryManager.ItemHolderFactory.GetItem(item));
            }
            // A bag whose PlaceTime is 600 seconds ago gets 3000 seconds left. One older than 3600
            // seconds starts negative and is queued on its first update.
            _timeLeft = (float)(MAX_LIFE_TIME - DateTime.Now.Subtract(saveModel.PlaceTime).TotalSeconds);
        }

        public PlayerWorldBagSaveModel GetModel()
        {
            PlayerWorldBagSaveModel saveModel = new PlayerWorldBagSaveModel();
            // PlaceTime is set back by the lifetime already spent, so a reload counts from when
            // the bag was dropped, not from the save.
            saveModel.PlaceTime = DateTime.Now.AddSeconds(_timeLeft - MAX_LIFE_TIME);
            saveModel.SceneName = CurrentPlaceOnGlobalMap.PlaceData.SceneName;
            saveModel.Position = LocalPosition;
            saveModel.SavedItems = new List<ItemHolderSaveModel>();
            foreach (ItemHolder item in _itemsInBackpack)
            {
                saveModel.SavedItems.Add(item.GetModel());
            }

            return saveModel;
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            _timeLeft -= deltaTime;
            // Once expired, the bag is queued again on every update until the manager removes it;
            // it is never removed here.
            if (_timeLeft <= 0)
            {
                _globalWorldController.EntityManager.BackpacksManager.AddBagToRemoveList(this);
            }
        }

        public void PickUp()
        {
            PlayerInventory inventory = _globalWorldController.PlayerController.InventoryController.PlayerInventory;

            foreach (ItemHolder globalItem in _itemsInBackpack)
            {
                inventory.AddItemOrDropToTheGround(globalItem);
            }
            // The bag is removed only after every item has been passed to
            // AddItemOrDropToTheGround.
            _globalWorldController.EntityManager.BackpacksManager.RemoveBackpack(this);
        }

        public void UpdateLocalPosition(Vector3 position)
        {
            LocalPosition = position;
            GlobalPosition = CurrentPlaceOnGlobalMap.LocalToGlobalPosition(position);
        }
    }
}
