/*
 * Shows one vehicle part's localized name and the item slot it holds, and redraws whenever that
 * slot's item changes. RefreshCarData binds the widget to a TechPartController, moves the
 * OnItemChange subscription to the new part's slot, and redraws. OnInitialize prepares the slot
 * view that binding then fills.
 */
using UnityEngine;
using Controllers.World.Technics.TransportCustomization;
using UI.GameUi.GameInventory;
using UI.GameUi.HUD;
using UI.UiBaseControllers;

namespace UI.GameUi.GameWidgets
{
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
        /// The slot of an earlier part is let go first, so only the current slot's handler is
        /// attached and OnDestroy removes it.
        /// </summary>
        public void RefreshCarData(TechPartController partController)
        {
            if (_partController != null)
            {
                _partController.TechPartSlot.OnItemChange -= OnSlotItemChange;
            }

            _partController = partController;
            
            ItemSlotView.SetItemHolderSlot(_partController.TechPartSlot);
            _partController.TechPartSlot.OnItemChange += OnSlotItemChange;
            
            Refresh();
        }
        
        public void Refresh()
        {
            // CarPartNameLabel may be left unset, in which case only the slot view is redrawn.
            // Refresh reads _partController, so RefreshCarData must have run first.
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
        
        void OnDestroy()
        {
            _partController.TechPartSlot.OnItemChange -= OnSlotItemChange;
        }
    }
}
