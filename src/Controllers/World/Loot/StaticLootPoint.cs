/*
 * An interactive container that rolls its loot once, when first created, and then keeps it. The
 * full inventory contents go into the save, so a restored point holds exactly what was left in it.
 * Using it only opens the inventory in the player's interaction panel and never rolls again.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Models;
using Models.FactoryManager;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using System.Collections.Generic;
using Tools;
using UI.GameUi.GameInventory;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Controllers.World.Loot
{
    public class StaticLootPoint : GameObjectIndependentComponent, IBaseInteractive, IWorldHint
    {
        private ItemBase _lootItem;
        private Inventory _lootInventory;

        public override void Initialize(TemplateBase template)
        {
            _lootItem = template as ItemBase;
            SpawnDefaultLoot();
        }

        /// <summary>
        /// Saves the inventory itself, so items taken or added through the panel carry over to the
        /// next load.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            return new StaticLootPointSaveModel
            {
                InventorySaveModel = _lootInventory.GetInventoryBaseSaveModel(),
            };
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // The template is restored by name before the branch, because the fallback path below
            // needs its loot properties.
            _lootItem = ItemBasePool.GetItem(saveModel.TemplateName);
            StaticLootPointSaveModel staticLootPointSaveModel = saveModel.GetComponentByType(StaticLootPointSaveModel.StringName) as StaticLootPointSaveModel;
            if (staticLootPointSaveModel != null)
            {
                // The inventory is rebuilt from the save without a new roll.
                _lootInventory = new Inventory(staticLootPointSaveModel.InventorySaveModel);
            }
            else
            {
                // A save with no component of this kind is filled as if the point were new.
                SpawnDefaultLoot();
            }
        }
      
        /// <summary>
        /// Changes no state here; the panel works directly on _lootInventory, which is also what
        /// GetModel saves.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {            
            var playerData = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            var interactionPanel = playerData.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            interactionPanel.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "InventoryBoxPanel"},
                {"inventory", _lootInventory},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["inventory_panel"]},
                {"panel_buttons_state", PlayerInventoryRightButtonBlockState.InventoryPanel},
            });
            return true;
        }

        public string GetHint()
        {
            return Localization.Get("ui-storage_hint_open");
        }

        /// <summary>
        /// Called from Initialize and from the SetModel fallback; each call replaces the inventory
        /// with a newly rolled one.
        /// </summary>
        private void SpawnDefaultLoot()
        {
            // When loot properties are uninitialized the inventory is made empty, with no slots.
            _lootInventory = new Inventory(_lootItem.LootItemsProperties.MaxSlotAmount);
            if (_lootItem.LootItemsProperties.Initialized)
            {
                foreach (LootNode node in _lootItem.LootItemsProperties.Nodes)
                {
                    // Each node is rolled once, and each item and count pair is added to the
                    // inventory as one pack.
                    var itemsDict = node.Roll();
                    foreach (var keyValuePair in itemsDict)
                    {
                        InventoryController.AddItemsPack(_lootInventory, keyValuePair.Key, keyValuePair.Value, false);
                    }
                }
            }
        }
    }
}
