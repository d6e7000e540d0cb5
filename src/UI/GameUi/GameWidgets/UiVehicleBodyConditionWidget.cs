/*
 * Shows a vehicle body's condition as a percent label and a fill bar next to the slot for repair
 * parts. Its repair button calls Repair on the bound VehicleBodyController. RefreshCarData moves
 * the OnItemChange subscription to the new body's RepairPartsSlot and redraws.
 */
using UnityEngine;
using Controllers.World.Technics.TransportCustomization;
using UI.GameUi.GameInventory;
using UI.GameUi.HUD;
using UI.UiBaseControllers;

namespace UI.GameUi.GameWidgets
{
    public class UiVehicleBodyConditionWidget : UiBaseWidget
    {
        public UISprite ConditionFillSprite;
        
        public UILabel ConditionLabel;
        public UILabel CarPartNameLabel;
        
        public GameObject RepairButton;

        public ItemHolderSlotViewController ItemSlotView;
        
        private VehicleBodyController _partController;
        
        protected override void OnInitialize()
        {
            ItemSlotView.Initialize();
            
            UIEventListener.Get(RepairButton).onClick += TryToRepair;
        }
        
        public void RefreshCarData(VehicleBodyController partController)
        {
            if (_partController != null)
            {
                _partController.RepairPartsSlot.OnItemChange -= OnSlotItemChange;
            }

            _partController = partController;
			
            ItemSlotView.SetItemHolderSlot(_partController.RepairPartsSlot);
            _partController.RepairPartsSlot.OnItemChange += OnSlotItemChange;
			
            Refresh();
        }
        
        public void Refresh()
        {
            // Condition is treated as 0 to 100: for example, 73.6 shows as 74 % because F0 rounds,
            // and it fills the bar to 0.736.
            ConditionLabel.text = _partController.Condition.ToString("F0") + " %";
            ConditionFillSprite.fillAmount = _partController.Condition * 0.01f;

            ItemSlotView.UpdateView();
        }


        private void OnSlotItemChange()
        {
            Refresh();
        }

        private void TryToRepair(GameObject go)
        {
            _partController.Repair();
            
            // Redrawing right after Repair shows the new condition even when the repair-parts slot
            // raises no item change.
            Refresh();
        }

        void OnDestroy()
        {
            _partController.RepairPartsSlot.OnItemChange -= OnSlotItemChange;
        }
    }
}
