/*
 * Holds the backpacks left in the world, builds them from the player's inventory or from saves,
 * and announces each new one through OnBackpackCreate. ManualUpdate ticks every bag first and only
 * then removes the ones queued through AddBagToRemoveList, so PlayerBags never changes while it is
 * being walked. Removing a bag also destroys it.
 */
using System;
using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.Map;
using Controllers.World.Base;
using Models.SaveModels.Player;

namespace Controllers.World.GlobalWorldScripts
{
    /// <summary>
    /// The backpacks the player left in the world. A bag whose lifetime ends asks to be removed
    /// while it is being ticked, so it is removed after the tick.
    /// </summary>
    public class BackpacksManager
    {
        private readonly GlobalWorldController _globalWorldController;
        private readonly List<GlobalBackpackController> _bagsToRemove = new List<GlobalBackpackController>();

        public List<GlobalBackpackController> PlayerBags { get; private set; }

        public Action<GlobalBackpackController> OnBackpackCreate;

        public BackpacksManager(GlobalWorldController globalWorldController)
        {
            _globalWorldController = globalWorldController;
            PlayerBags = new List<GlobalBackpackController>();
        }

        /// <summary>
        /// All the player's items go into a new bag at the player's place and position, and the
        /// player's inventory is left empty.
        /// </summary>
        public GlobalBackpackController CreatePlayerCurrentBackpack()
        {
            var player = _globalWorldController.PlayerController;
            var inventory = player.InventoryController.PlayerInventory;
            var items = new List<ItemHolder>();
            foreach (var slot in inventory.Slots)
            {
                // Empty slots (ItemHolderNull) are skipped, so the bag holds only real items.
                if (slot != ItemHolder.ItemHolderNull)
                {
                    items.Add(slot);
                }
            }

            // The items are gathered before the inventory is cleared, and NotifyChanged then lets
            // the inventory's listeners see it empty.
            InventoryController.Clear(inventory);
            inventory.NotifyChanged();

            var backpack = new GlobalBackpackController(_globalWorldController);
            backpack.SetData(player.CurrentPlaceOnGlobalMap, player.LocalPosition, items);
            AddBackpack(backpack);
            return backpack;
        }

        public void AddBagToRemoveList(GlobalBackpackController backpack)
        {
            // A bag asked for twice within one tick is queued only once.
            if (_bagsToRemove.Contains(backpack) == false)
            {
                _bagsToRemove.Add(backpack);
            }
        }

        /// <summary>
        /// The bag's views get "on_manual_destroy" and remove themselves.
        /// </summary>
        public void RemoveBackpack(GlobalBackpackController backpack)
        {
            // Remove returns false for a bag that is not in the list, so ManualDestroy runs only
            // for bags this manager still held.
            if (PlayerBags.Remove(backpack))
            {
                backpack.ManualDestroy();
            }
        }

        public void RestoreFromSaveModel(List<PlayerWorldBagSaveModel> saveModels)
        {
            foreach (var saveModel in saveModels)
            {
                var backpack = new GlobalBackpackController(_globalWorldController);
                backpack.SetSaveModel(saveModel);
                AddBackpack(backpack);
            }
        }

        public List<PlayerWorldBagSaveModel> GetSaveModels()
        {
            var saveModels = new List<PlayerWorldBagSaveModel>();
            foreach (var backpack in PlayerBags)
            {
                saveModels.Add(backpack.GetModel());
            }

            return saveModels;
        }

        public void ManualUpdate(float deltaTime)
        {
            // The count is read once, so a bag added during the tick is first ticked on the next
            // one.
            for (int i = 0, count = PlayerBags.Count; i < count; i++)
            {
                PlayerBags[i].ManualUpdate(deltaTime);
            }

            // Queued bags are removed only after every bag has been ticked, as a bag queues itself
            // from inside its own ManualUpdate.
            foreach (var backpack in _bagsToRemove)
            {
                RemoveBackpack(backpack);
            }

            _bagsToRemove.Clear();
        }

        private void AddBackpack(GlobalBackpackController backpack)
        {
            // Bags made for the player and bags restored from a save both pass through here, so
            // OnBackpackCreate subscribers see both kinds, and the bag is already in PlayerBags
            // when they are told.
            PlayerBags.Add(backpack);
            if (OnBackpackCreate != null)
            {
                OnBackpackCreate(backpack);
            }
        }
    }
}
