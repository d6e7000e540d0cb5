/*
 * Loot bag placed in the world by EnemyHumanoid.SpawnBackpack. Initialize must run before
 * SetReward: it creates the 10-slot inventory that SetReward clears and refills. Use opens the
 * player's interaction panel on that inventory with the "inventory_panel" view, and returns true
 * without opening anything when the component is disabled. The hint is always the same localized
 * storage text.
 */
using Controllers.InventoryData;
using Controllers.MainManagers;
using Models;
using Models.Interactive.Interfaces;
using System.Collections.Generic;
using UI.GameUi.GameInventory;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;
using FactoryManager = Models.FactoryManager;

namespace Controllers.Characters.LifeForm
{
    public class HumanoidBackpackController : MonoBehaviour, IBaseInteractive, IWorldHint
    {
        private Inventory _inventory;

        public void Initialize()
        {
            _inventory = new Inventory(slotsCount: 10);
        }

        /// <summary>
        /// Clears any previous contents, adds each named item pack, and raises one change
        /// notification at the end.
        /// </summary>
        public void SetReward(Dictionary<string, int> data)
        {
            InventoryController.Clear(_inventory);

            foreach (var pair in data)
            {
                InventoryController.AddItemsPack(_inventory, FactoryManager.ItemBasePool.GetItem(pair.Key), pair.Value);
            }

            _inventory.NotifyChanged();
        }

        public bool Use(Characters.PlayerControllers.PlayerViewController pvc = null)
        {
            if (!enabled)
            {
                return true;
            }

            var playerCtr = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            var panel = playerCtr.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            panel.ShowWithParams(new Dictionary<string, object>
            {
                    { "custom_panel", "InventoryBoxPanel" },
                    { "inventory", _inventory },
                    { "custom_view_data", ModelsManager.ModelsData.CustomPanelViews["inventory_panel"] },
                    { "panel_buttons_state", PlayerInventoryRightButtonBlockState.InventoryPanel },

            });

            return true;
        }

        public string GetHint()
        {
            return Localization.Get("ui-storage_hint_open");
        }
    }
}
