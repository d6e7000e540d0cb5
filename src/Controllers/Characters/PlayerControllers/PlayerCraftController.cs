/*
 * Runs the player's crafting: the sorted list of hand-craftable items, the selected recipe and
 * amount, and at most one craft in progress. SettingsState tells whether the selected item can be
 * started, judged from the workbench requirement and the inventory, while ControllerState switches
 * between choosing and crafting. StartNewCraft takes the resources up front, ManualUpdate advances
 * the craft and delivers the item, and CancelCraft refunds the resources. A workbench set through
 * SetWorkbench changes the speed, even for a craft already running. InitializeAfterPlayerInventory
 * or ResumeOldCraft must run before the selected item is used.
 */
using Controllers.Map;
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World.GlobalWorldScripts;
using Controllers.World;
using Models.CraftModels;
using Models.Interactive;
using Models.Items;
using Models.SaveModels;
using System;
using System.Collections.Generic;
using Models.SaveModels.Player;

namespace Controllers.Characters.PlayerControllers
{
	public class PlayerCraftController
    {
        /// <summary>
        /// Raised after every recalculation of SettingsState, whether or not its value changed.
        /// </summary>
        public Action OnSettingsStateChange;

        /// <summary>
        /// Raised on each transition made through SetControllerState.
        /// </summary>
        public Action OnControllerStateChange;

        /// <summary>
        /// Craft speed factors with and without a workbench.
        /// </summary>
        private const float WORKBENCH_CRAFT_TIME_MULTIPLIER = 3f;

        private const float STANDART_CRAFT_TIME_MULTIPLIER = 1f;

        /// <summary>
        /// GetCraftableItems returns this list itself, not a copy.
        /// </summary>
        private readonly List<CraftableItem> _craftableItems = new List<CraftableItem>();

        private GlobalPlayerController _globalPlayer;

        private InventoryData.PlayerInventory _playerInventory;

        private CraftableItem _selectedItem;

        public CraftSettingsState SettingsState { get; private set; }

        public CraftControllerState ControllerState { get; private set; }

        public CurrentCraft CurrentCraft { get; private set; }

        public WorkbenchController CurrentWorkbench { get; private set; }

        public PlayerCraftController(GlobalPlayerController globalPlayer)
        {
            _globalPlayer = globalPlayer;
            _playerInventory = _globalPlayer.InventoryController.PlayerInventory;

            LoadCraftableItems();
        }

        private void LoadCraftableItems()
        {
            foreach (ItemBase item in MainManagers.ModelsManager.ModelsData.AllItemsList)
            {
                // Items without initialized craft data, or not marked hand-craftable, never enter
                // the list.
                if (!item.CraftProperties.Initialized)
                    continue;

                if (!item.CraftProperties.Handcraftable)
                    continue;

                _craftableItems.Add(new CraftableItem(item));
            }

            // Ascending by CraftCategoryOrder; List.Sort is not stable, so items with equal order
            // may come out in any sequence.
            _craftableItems.Sort((CraftableItem item, CraftableItem item2) => item.Item.CraftProperties.CraftCategoryOrder - item2.Item.CraftProperties.CraftCategoryOrder);
        }

        public void InitializeAfterPlayerInventory()
        {
            // Indexing the first entry requires at least one craftable item. The state is set
            // directly here, so OnControllerStateChange is not raised.
            SetCraftableItem(_craftableItems[0]);
            ControllerState = CraftControllerState.CraftSettings;
        }

        public void SetCraftableItem(CraftableItem craftableItem)
        {
            _selectedItem = craftableItem;
            UpdateCraftSettingsState();
        }

        public CraftableItem GetCurrentCraftableItem()
        {
            return _selectedItem;
        }

        public float GetCurrentCraftSpeedCoeff()
        {
            if (CurrentWorkbench != null)
            {
                // Three with a workbench set, one otherwise; CurrentCraft receives this value as
                // its speed coefficient.
                return WORKBENCH_CRAFT_TIME_MULTIPLIER;
            }
            return STANDART_CRAFT_TIME_MULTIPLIER;
        }

        public void SetCraftableItemAmount(int amount)
        {
            // The state is recomputed because the required resources scale with the amount.
            _selectedItem.SetAmount(amount);
            UpdateCraftSettingsState();
        }

        public List<CraftableItem> GetCraftableItems()
        {
            return _craftableItems;
        }

        private void UpdateCraftSettingsState()
        {
            SettingsState = GetCraftSettingsState();
            
            if (OnSettingsStateChange != null)
            {
                OnSettingsStateChange.Invoke();
            }
        }

        private void SetControllerState(CraftControllerState controllerState)
        {
            ControllerState = controllerState;

            if (OnControllerStateChange != null)
            {
                OnControllerStateChange.Invoke();
            }
        }

        public bool StartNewCraft()
        {
            // A craft starts only from the settings state with an Ok check; otherwise nothing
            // changes and false is returned.
            if (ControllerState == CraftControllerState.CraftSettings && SettingsState == CraftSettingsState.Ok)
            {
                // The speed is fixed from the workbench at this moment; SetWorkbench and
                // UnsetWorkbench change it later while the craft runs.
                CurrentCraft = new CurrentCraft(_selectedItem, GetCurrentCraftSpeedCoeff());
                // Resources leave the inventory when the craft starts, not when it ends.
                PayCraftPrice();
                SetControllerState(CraftControllerState.CraftInProgress);
                return true;
            }
            return false;
        }

        public void ResumeOldCraft(CurrentCraftSaveModel saveModel)
        {
            // A missing save, an empty item name or an item that is no longer craftable all fall
            // back to the default selection.
            if (saveModel != null && !string.IsNullOrEmpty(saveModel.ItemName))
            {
                // No resources are taken here: they were removed when the saved craft was first
                // started.
                CurrentCraft currentCraft = new CurrentCraft(saveModel);
                CraftableItem craftableItem = FindCraftableItem(currentCraft.Item);

                if (craftableItem != null)
                {
                    CurrentCraft = currentCraft;
                    _selectedItem = craftableItem;

                    SetControllerState(CraftControllerState.CraftInProgress);
                }
                else
                {
                    InitializeAfterPlayerInventory();
                }
            }
            else
            {
                InitializeAfterPlayerInventory();
            }
        }

        public void CancelCraft()
        {
            if (ControllerState == CraftControllerState.CraftInProgress)
            {
                // Refunds the recipe multiplied by the crafted amount; whatever does not fit in
                // the inventory is dropped to the ground.
                _playerInventory.AddItemPackOrDropToTheGround(CurrentCraft.Item.CraftProperties.Recipe, CurrentCraft.ItemAmount);
                CurrentCraft = null;
                SetControllerState(CraftControllerState.CraftSettings);
            }
        }

        public void SkipCraft()
        {
            if (ControllerState == CraftControllerState.CraftInProgress)
            {
                // Money is spent first, and if payment fails the craft keeps running. The item is
                // not delivered here but by the progress check in ManualUpdate.
                bool res = GameManager.Instance.DataManager.ShopManager.GameMoney.PayPrice(CurrentCraft.GetSkipPrice());

                if (res)
                {
                    CurrentCraft.SkipTimeFull();
                }

            }
        }

        public CraftSettingsState GetCraftSettingsState()
        {
            // The workbench check comes first, so an item that needs a workbench reports
            // NeedWorkbench even when resources are also short. Besides returning the state, this
            // writes it to SettingsState.
            if (_selectedItem.Item.CraftProperties.NeedWorkbench && CurrentWorkbench == null)
            {
                SettingsState = CraftSettingsState.NeedWorkbench;
                return SettingsState;
            }

            // The recipe is checked scaled by the chosen amount.
            bool hasResources = _playerInventory.ContainsItemPack(_selectedItem.Item.CraftProperties.Recipe, _selectedItem.Amount);
            if (!hasResources)
            {
                SettingsState = CraftSettingsState.NotEnoughResources;
                return SettingsState;
            }
            
            SettingsState = CraftSettingsState.Ok;
            return SettingsState;
        }

        private void FinishCraft()
        {
            // Delivers the item and publishes CraftFinished before clearing the craft, so the
            // message still reads the item and amount.
            _playerInventory.AddItemPackOrDropToTheGround(CurrentCraft.Item, CurrentCraft.ItemAmount, true);
            EventBus.Instance.Publish(Topic.CraftFinished, new FinishCraftMessage(CurrentCraft.Item, CurrentCraft.ItemAmount));
            CurrentCraft = null;
            SetControllerState(CraftControllerState.CraftSettings);
        }

        private void PayCraftPrice()
        {
            _playerInventory.RemoveResourcePack(_selectedItem.Item.CraftProperties.Recipe, _selectedItem.Amount);
        }

        public void ManualUpdate(float deltaTime)
        {
            if (ControllerState == CraftControllerState.CraftInProgress)
            {
                CurrentCraft.ManualUpdate(deltaTime);

                // Completion happens in the same update that brings progress to 1 or more.
                if (CurrentCraft.GetTotalProgress() >= 1f)
                {
                    // finished craft.
                    FinishCraft();
                }
            }
        }

        public void SetWorkbench(WorkbenchController workbenchController)
        {
            // Only the first workbench is kept; another one is ignored until the current one is
            // unset.
            if (CurrentWorkbench == null)
            {
                CurrentWorkbench = workbenchController;
                if (ControllerState == CraftControllerState.CraftInProgress)
                {
                    CurrentCraft.SpeedCoeff = WORKBENCH_CRAFT_TIME_MULTIPLIER;
                }
                else
                {
                    // With no craft running, the NeedWorkbench result may change, so the settings
                    // state is recomputed.
                    UpdateCraftSettingsState();
                }
            }
        }

        public void UnsetWorkbench(WorkbenchController workbenchController)
        {
            // Leaving a workbench other than the current one changes nothing.
            if (CurrentWorkbench == workbenchController)
            {
                CurrentWorkbench = null;
                if (ControllerState == CraftControllerState.CraftInProgress)
                {
                    CurrentCraft.SpeedCoeff = STANDART_CRAFT_TIME_MULTIPLIER;
                }
                else
                {
                    UpdateCraftSettingsState();
                }
            }
        }

        public void UpdateUnlockedItem(List<string> unlockedItems)
        {
            foreach (var craftableItem in _craftableItems)
            {
                // Items are matched by their first name; this only unlocks, and never locks items
                // missing from the list.
                if (unlockedItems.Contains(craftableItem.Item.Names[0]))
                {
                    craftableItem.Unlock();
                }
            }
        }

        public void UnlockItem()
        {
            // Checked in this order, an item that is already unlocked costs no skill points, and
            // nothing unlocks if the points cannot be removed.
            if (_selectedItem.Unlocked || !_globalPlayer.PlayerSkillsController.RemoveSkillPoints(_selectedItem.SkillPointsToUnlock))
                return;

            _selectedItem.Unlock();

            // The recorded blueprint is what the save model stores and what restore unlocks again.
            _globalPlayer.PlayerStatsController.BlueprintsData.AddLearnedBlueprint(_selectedItem.Item.Names[0]);

            UpdateCraftSettingsState();
        }


        private CraftableItem FindCraftableItem(ItemBase item)
        {
            // The shared null item stands for a save with no item.
            if (item == ItemBase.ItemBaseNull)
            {
                return null;
            }

            foreach (var craftableItem in _craftableItems)
            {
                if (craftableItem.Item.Equals(item))
                {
                    return craftableItem;
                }
            }
            return null;
        }
    }
}
