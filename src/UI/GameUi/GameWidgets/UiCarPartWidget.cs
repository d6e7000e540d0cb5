using UnityEngine;
using Controllers.World.Technics.TransportCustomization;
using UI.GameUi.GameInventory;
using UI.GameUi.HUD;
using UI.UiBaseControllers;

namespace UI.GameUi.GameWidgets
{
    /// <summary>
    /// Shows a vehicle part's slot and its localized name, and refreshes whenever the slot's item
    /// changes.
    /// </summary>
    public class UiCarPartWidget : UiBaseWidget
    {
        public UILabel CarPartNameLabel;
        
        public ItemHolderSlotViewController ItemSlotView;
        
        private TechPartController _partController;
        
        protected override void OnInitialize()
        {
            ItemSlotView.Initialize();
        }
        
        /// <summary>
        /// Each call adds another subscription, and OnDestroy removes only one, so calling this
        /// repeatedly leaves extra handlers attached.
        /// </summary>
        public void RefreshCarData(TechPartController partController)
        {
            _partController = partController;
            
            ItemSlotView.SetItemHolderSlot(_partController.TechPartSlot);
            _partController.TechPartSlot.OnItemChange += OnSlotItemChange;
            
            Refresh();
        }
        
        public void Refresh()
        {
            if (CarPartNameLabel != null)
            {
                CarPartNameLabel.text = Localization.Get(_partController.LocalizedName);
            }
            
            ItemSlotView.UpdateView();
        }


        private void OnSlotItemChange()
        {
            Refresh();
        }
        
        /// <summary>
        /// Throws if RefreshCarData was never called, because _partController is still null.
        /// </summary>
        void OnDestroy()
        {
            _partController.TechPartSlot.OnItemChange -= OnSlotItemChange;
        }
    }
}
