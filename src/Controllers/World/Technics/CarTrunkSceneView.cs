/*
 * Opens a car's trunk storage. Initialize stores the car view, and Use reads the trunk inventory
 * and its panel view data from the car's global model and shows them in the inventory interaction
 * panel as a box inventory. Use needs Initialize to have run and a non-null player, since both are
 * dereferenced.
 */
namespace Controllers.World.Technics
{
    using Controllers.Characters.PlayerControllers;
    using Controllers.InventoryData;
    using Controllers.MainManagers;
    using Models;
    using Models.Interactive.Interfaces;
    using System.Collections.Generic;
    using UI.GameUi.GameInventory;
    using UnityEngine;
    using ModelsManager = Controllers.MainManagers.ModelsManager;

    public class CarTrunkSceneView : MonoBehaviour, IBaseInteractive
    {
        private SceneCarViewController _carView;

        public void Initialize(SceneCarViewController carView)
        {
            _carView = carView;
        }

        public bool Use(PlayerViewController pvc = null)
        {
            Inventory _localInv = _carView.GetGlobalModel().TrunkController.GetInventory();
            // The panel's look comes from the key stored in the trunk's storage template, so each
            // trunk template can point at its own panel view.
            PlayerCustomPanelDataModel _customData = ModelsManager.ModelsData.CustomPanelViews[_carView.GetGlobalModel().TrunkController.StorageObjectTemplate.CustomViewData];
            PlayerInventoryInteractionPanel _panel = pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            _panel.ShowWithParams(new Dictionary<string, object> {
                {"custom_panel", "InventoryBoxPanel"},
                {"inventory", _localInv},
                {"custom_view_data", _customData},
                {"panel_buttons_state", PlayerInventoryRightButtonBlockState.InventoryPanel}
            });
            return true;
        }

        public string GetHint()
        {
            return Localization.Get("ui-storage_hint_open");
        }
    }
}
