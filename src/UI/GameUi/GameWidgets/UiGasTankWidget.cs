/*
 * Shows a gas tank's fill level and its fuel slot, and redraws whenever the fuel slot's item
 * changes. RefreshCarData binds a GasTankController, moves the OnItemChange subscription to its
 * FuelSlot, and redraws.
 */
using UnityEngine;
using Controllers.World.Technics.TransportCustomization;
using UI.GameUi.GameInventory;
using UI.GameUi.HUD;
using UI.UiBaseControllers;

namespace UI.GameUi.GameWidgets
{
    public class UiGasTankWidget : UiBaseWidget
    {
        public UISprite GasolineInsideAmount;
        public UILabel CarPartNameLabel;
        
        public ItemHolderSlotViewController ItemSlotView;
        
        private GasTankController _partController;
        
        protected override void OnInitialize()
        {
            ItemSlotView.Initialize();
        }
        
        public void RefreshCarData(GasTankController partController)
        {
            // Detaching from the previous tank first stops that tank's slot changes from redrawing
            // this widget, and keeps a rebind to the same tank from attaching the handler twice.
            if (_partController != null)
            {
                _partController.FuelSlot.OnItemChange -= OnSlotItemChange;
            }

            _partController = partController;

            ItemSlotView.SetItemHolderSlot(_partController.FuelSlot);
            _partController.FuelSlot.OnItemChange += OnSlotItemChange;

            Refresh();
        }
        
        public void Refresh()
        {
            // GetFillPercent is used as fillAmount without any scaling.
            GasolineInsideAmount.fillAmount = _partController.GetFillPercent();

            ItemSlotView.UpdateView();
        }
        

        private void OnSlotItemChange()
        {
            Refresh();
        }
        
        void OnDestroy()
        {
            _partController.FuelSlot.OnItemChange -= OnSlotItemChange;
        }
    }
}
