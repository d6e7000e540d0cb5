using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Interfaces;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The fireplace's panel, shown as the "FireplacePanel" custom panel with the fireplace as
    /// "startable_object", and the fuel inventory the fireplace gives it: a slot view for each fuel
    /// slot, and a start button, shown while the fire is out.
    /// </summary>
    public class FireplacePanel : UiBasePanelView, IModelViewSubscriber
    {
        [SerializeField]
        private ItemHolderSlotViewController _fuelSlotTemplate;
        [SerializeField]
        private GameObject _startButton;

        private IStartable _startable;
        private List<ItemHolderSlotViewController> _fuelSlotViews = new List<ItemHolderSlotViewController>();

        public Inventory FuelInventory { get; private set; }

        public Inventory ResultInventory { get; private set; }

        protected override void OnInitialize()
        {
            _startable = ShowParams["startable_object"] as IStartable;
            _startable.GetModelViewEventLink().Subscribe(this);
            UIEventListener.Get(_startButton).onClick += go => _startable.StartAction();
            Refresh();
        }

        /// <summary>
        /// A fireplace makes nothing, so its result inventory is null.
        /// </summary>
        public void SetInventories(Inventory fuelInventory, Inventory resultInventory)
        {
            FuelInventory = fuelInventory;
            ResultInventory = resultInventory;
            _fuelSlotViews = ItemHolderSlotViewController.CreateInventorySlotViews(_fuelSlotTemplate, FuelInventory);
            FuelInventory.OnChange += Refresh;
            Refresh();
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "on_progress_changed")
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            _startButton.SetActive(_startable.GetWorkStatus().OnProgress == false);
            foreach (var slotView in _fuelSlotViews)
            {
                slotView.UpdateView();
            }
        }

        private void OnDestroy()
        {
            if (_startable != null)
            {
                _startable.GetModelViewEventLink().Unsubscribe(this);
            }

            if (FuelInventory != null)
            {
                FuelInventory.OnChange -= Refresh;
            }
        }
    }
}
