/*
 * An interactive container that rolls its loot into its own inventory the first time it is used,
 * then opens that inventory in the player's interaction panel. After that it stays looted, and the
 * save keeps only the looted flag and the time of opening. Use never checks the clock: the
 * cooldown is tested only in SetModel, so a point can be rolled again only after a load that comes
 * more than Cooldown minutes after the last opening. Both Initialize and SetModel end by creating
 * a fresh empty inventory.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.GameReferences;
using Models;
using Models.FactoryManager;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Tools;
using Tools.WorkWithFiles;
using UI.GameUi.GameInventory;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Controllers.World.Loot
{
    public class LootPoint : GameObjectIndependentComponent, IBaseInteractive, IWorldHint
    {
        /// <summary>
        /// Measured in minutes, since SetModel compares it with TotalMinutes; 120 means two hours.
        /// </summary>
        public int Cooldown = 120;

        private ItemBase _lootItem;
        private Inventory _lootInventory;
        /// <summary>
        /// Local time from DateTime.Now, set when loot is rolled.
        /// </summary>
        private DateTime _lastOpenTime;
        private bool _looted;

        public override void Initialize(TemplateBase template)
        {
            _lootItem = template as ItemBase;
            InitializeMainData();
        }

        /// <summary>
        /// Item contents are not saved, so anything left in the inventory is gone after a reload.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            return new LootPointSaveModel
            {
                Looted = _looted,
                LastOpentTime = _lastOpenTime,
            };
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // The template is found again by name, because the save holds no reference to it.
            _lootItem = ItemBasePool.GetItem(saveModel.TemplateName);
            LootPointSaveModel lootPointSaveModel = saveModel.GetComponentByType(LootPointSaveModel.StringName) as LootPointSaveModel;
            if (lootPointSaveModel != null)
            {
                _looted = lootPointSaveModel.Looted;
                _lastOpenTime = lootPointSaveModel.LastOpentTime;
                if (_looted)
                {
                    // Opened 150 minutes before loading gives 150 > 120, so the point is cleared
                    // and rolls again on its next use; at exactly 120 it stays looted.
                    double timeSinceLastLooted = (DateTime.Now).Subtract(_lastOpenTime).TotalMinutes;
                    if (timeSinceLastLooted > Cooldown) {
                        _looted = false;
                    }
                }
                
            }
            else
            {
                // A save without this component is treated as never looted.
                _looted = false;
            }
            // The inventory is recreated empty here, so a point still marked looted opens with
            // nothing in it.
            InitializeMainData();
        }

        public bool Use(PlayerViewController pvc = null)
        {
            if (!_looted)
            {
                // With the null template or uninitialized loot properties nothing is rolled, yet
                // the point is still marked looted below.
                if (_lootItem != ItemBase.ItemBaseNull && _lootItem.LootItemsProperties.Initialized)
                {
                    foreach (LootNode node in _lootItem.LootItemsProperties.Nodes)
                    {
                        var itemsDict = node.Roll();
                        foreach (var keyValuePair in itemsDict)
                        {
                            InventoryController.AddItemsPack(_lootInventory, keyValuePair.Key, keyValuePair.Value, false);
                        }
                    }
                }

                // The point is marked looted even when the rolls produced no items.
                _looted = true;
                _lastOpenTime = DateTime.Now;
            }

            // The panel opens on every call, looted or not, over the same inventory, so the player
            // can come back for items left behind.
            var playerData = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            var interactionPanel = playerData.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            interactionPanel.ShowWithParams(new Dictionary<string, object>
            {
                { "custom_panel", "InventoryBoxPanel" },
                { "inventory", _lootInventory },
                { "custom_view_data", ModelsManager.ModelsData.CustomPanelViews["inventory_panel"] },
                { "panel_buttons_state", PlayerInventoryRightButtonBlockState.InventoryPanel },
            });
            return true;
        }

        public string GetHint()
        {
            return Localization.Get("ui-storage_hint_open");
        }

        private void InitializeMainData()
        {
            // Ten slots is the fallback when there are no initialized loot properties.
            int inventoryAmountSlots = 10;
            if (_lootItem != ItemBase.ItemBaseNull && _lootItem.LootItemsProperties.Initialized)
            {
                inventoryAmountSlots = _lootItem.LootItemsProperties.MaxSlotAmount;
            }

            _lootInventory = new Inventory(inventoryAmountSlots);
        }
    }
}
