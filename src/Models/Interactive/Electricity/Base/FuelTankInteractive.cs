/*
 * Models a fuel tank whose single slot accepts only gasoline cells and which can be linked to one
 * power control unit. Creating or loading the tank sets up the slot, reads the slot capacity from
 * the gasoline cell template, and then registers the tank with the shared ElectricityManager.
 * Registration has to come last because the manager is only fetched in OnObjectCreated. Saving
 * stores the linked unit's id, or "none", together with the slot; loading only keeps that id, and
 * RestoreLink must be called afterwards to turn it into a unit. While linked, the unit is told to
 * refresh its fuel levels whenever the slot changes.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Models.Interactive.Electricity.Base
{
    public class FuelTankInteractive : GameObjectIndependentComponent, IBaseInteractive
    {
        private Controllers.World.Technics.ElectricityManager _electricityManager;

        private PowerControlUnitInteractive _parentPcu;

        /// <summary>
        /// Unit id read from the save model; only RestoreLink uses it, so the link stays unresolved
        /// until that call.
        /// </summary>
        private string _parentIdFromModel;

        public ItemHolderSlot SourceGasolineCellSlot { get; private set; }

        /// <summary>
        /// Capacity of one slot of gasoline cells, taken from the template's MaxInSlot; it stays 0
        /// when the pool has no gasoline_cell item.
        /// </summary>
        public int MaxFuelAmount { get; private set; }

        public override ComponentOfSaveModel GetModel()
        {
            FuelTankSaveModelComponent componentModel =
                new FuelTankSaveModelComponent();

            componentModel.EcuId = _parentPcu == null ? "none" : _parentPcu.Id;
            componentModel.FuelCellSlot = SourceGasolineCellSlot.GetModel();

            return componentModel;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel componentModel =
                saveModel.GetComponentByType(FuelTankSaveModelComponent.StringName);

            // With no fuel tank component in the save model nothing is set up: the slot stays
            // unset and the tank is not registered with the manager.
            if (componentModel != null)
            {
                FuelTankSaveModelComponent fuelModel =
                    (FuelTankSaveModelComponent) componentModel;

                // The loaded slot is assigned before OnObjectCreated so that its null check keeps
                // this slot and only reapplies the gasoline_cell filter.
                SourceGasolineCellSlot = new ItemHolderSlot(fuelModel.FuelCellSlot);

                OnObjectCreated();

                SetTemplate();

                _parentIdFromModel = fuelModel.EcuId;

                _electricityManager.AddFuelTank(this);
            }
        }

        public override void Initialize(TemplateBase item)
        {
            OnObjectCreated();

            SetTemplate();

            _electricityManager.AddFuelTank(this);
        }

        private void OnObjectCreated()
        {
            _electricityManager = Controllers.World.Technics.ElectricityManager.Instance;

            if (SourceGasolineCellSlot == null)
            {
                SourceGasolineCellSlot = new ItemHolderSlot();
            }

            // The filter is set here on every setup, whether the slot is new or loaded.
            SourceGasolineCellSlot.AllowedItemNames = new[] { "gasoline_cell" };
        }

        private void SetTemplate()
        {
            ItemBase gasCell = FactoryManager.ItemBasePool.GetItem("gasoline_cell");
            if (gasCell != null)
            {
                MaxFuelAmount = gasCell.BaseProperties.MaxInSlot;
            }
        }

        public void RestoreLink()
        {
            SetPcu(_parentIdFromModel);
        }

        /// <summary>
        /// Drops the reference without calling RemoveFuelTank on the unit, unlike
        /// DisconnectFromCurrentPcu, so the unit's own list is left as it is.
        /// </summary>
        public void EraseLinkToPcu()
        {
            _parentPcu = null;
        }

        #region Interactive

        /// <summary>
        /// Opens the fuel tank panel, with this tank as its model, only when a player controller is
        /// passed; it returns true either way.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            if (pvc != null)
            {
                PlayerInventoryInteractionPanel panel =
                    pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

                panel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"custom_panel", "FuelTankPanel"},
                    {"model", this},
                    {
                        "custom_view_data",
                        ModelsManager.ModelsData.CustomPanelViews["fuel_tank_view"]
                    }
                });
            }

            return true;
        }

        #endregion

        #region Gasoline

        /// <summary>
        /// The guard only checks that some gasoline is present; count is passed unchanged to
        /// RemoveItems, and true is returned whenever the guard passed.
        /// </summary>
        public bool RemoveFuel(int count = 1)
        {
            if (HasFuel())
            {
                SourceGasolineCellSlot.RemoveItems(count, true);
                return true;
            }
            else return false;
        }

        public bool HasFuel()
        {
            return GetFuelAmount() > 0;
        }

        public int GetFuelAmount()
        {
            return SourceGasolineCellSlot.HasItemAmount("gasoline_cell");
        }

        #endregion

        #region ParentPcu

        /// <summary>
        /// Returns an empty string when unlinked, while GetModel writes "none" in the same case.
        /// </summary>
        public string GetParentPcuId()
        {
            if (_parentPcu != null)
            {
                return _parentPcu.Id;
            }

            return string.Empty;
        }

        /// <summary>
        /// Looks the id up in the manager; an id with no matching unit resolves to null, which
        /// disconnects the tank from its current unit.
        /// </summary>
        public void SetPcu(string pcuId)
        {
            SetPcu(_electricityManager.GetPcuById(pcuId));
        }

        #endregion

        /// <summary>
        /// Hook for slot changes; it does nothing while the tank has no unit.
        /// </summary>
        public void OnFuelSlotChanged()
        {
            if (_parentPcu != null)
            {
                _parentPcu.RefreshFuelLevels();
            }
        }

        private void SetPcu(PowerControlUnitInteractive newPcu)
        {
            if (newPcu != null)
            {
                // Relinking to the same unit is ignored so that unit is not asked to add the tank
                // again.
                if (newPcu == _parentPcu) return;

                ConnectToNewPcu(newPcu);
            }
            else
            {
                DisconnectFromCurrentPcu();
            }
        }

        private void DisconnectFromCurrentPcu()
        {
            if (_parentPcu != null)
            {
                _parentPcu.RemoveFuelTank(this);
                _parentPcu = null;
            }
        }

        private void ConnectToNewPcu(PowerControlUnitInteractive newPcu)
        {
            // The old unit drops the tank before the new one adds it, so switching units removes
            // the tank from the old one.
            DisconnectFromCurrentPcu();
            _parentPcu = newPcu;
            _parentPcu.AddFuelTank(this);
        }

        /// <summary>
        /// Leaves the unit first and the manager second, the reverse of how the tank was attached.
        /// </summary>
        public override void OnManualDestroy()
        {
            DisconnectFromCurrentPcu();
            _electricityManager.RemoveFuelTank(this);
        }
    }
}
