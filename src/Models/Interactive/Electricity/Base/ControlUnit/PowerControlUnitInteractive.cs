using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Technics;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Models.Interactive.Electricity.Base.ControlUnit
{
    /// <summary>
    /// The power unit of a building: it burns the gasoline cells of its linked fuel tanks, one cell
    /// per CellBurnTime seconds, and gives power while they hold some. The tanks find it by its Id,
    /// which is saved.
    /// </summary>
    public class PowerControlUnitInteractive : GameObjectIndependentComponent, IBaseInteractive
    {
        /// <summary>
        /// Seconds of power that one gasoline cell gives.
        /// </summary>
        public const float CellBurnTime = 120f;

        private readonly List<FuelTankInteractive> _fuelTanks = new List<FuelTankInteractive>();

        private float _currentCellBurnTime;

        public string Id { get; private set; }

        public bool HasPower { get; private set; }

        public int FuelAmount { get; private set; }

        public ModelViewEventLink ModelViewEventLink { get; private set; }

        public override void Initialize(TemplateBase template)
        {
            Id = Guid.NewGuid().ToString();
            OnObjectCreated();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var componentModel = saveModel.GetComponentByType(PowerControlUnitSaveModelComponent.StringName) as PowerControlUnitSaveModelComponent;
            if (componentModel != null)
            {
                Id = componentModel.Id;
                _currentCellBurnTime = componentModel.CurrentCellBurnTime;
            }
            else
            {
                Id = Guid.NewGuid().ToString();
            }

            OnObjectCreated();
        }

        public override ComponentOfSaveModel GetModel()
        {
            return new PowerControlUnitSaveModelComponent
            {
                Id = Id,
                CurrentCellBurnTime = _currentCellBurnTime
            };
        }

        private void OnObjectCreated()
        {
            ModelViewEventLink = new ModelViewEventLink();
            ElectricityManager.Instance.AddPowerControlUnit(this);
        }

        public void AddFuelTank(FuelTankInteractive fuelTank)
        {
            if (_fuelTanks.Contains(fuelTank) == false)
            {
                _fuelTanks.Add(fuelTank);
            }

            RefreshFuelLevels();
        }

        public void RemoveFuelTank(FuelTankInteractive fuelTank)
        {
            _fuelTanks.Remove(fuelTank);
            RefreshFuelLevels();
        }

        /// <summary>
        /// Recounts the cells in the linked tanks; the power follows them, and a change is sent as
        /// "fuel_levels_changed".
        /// </summary>
        public void RefreshFuelLevels()
        {
            int fuelAmount = 0;
            foreach (var fuelTank in _fuelTanks)
            {
                fuelAmount += fuelTank.GetFuelAmount();
            }

            if (fuelAmount != FuelAmount)
            {
                FuelAmount = fuelAmount;
                HasPower = FuelAmount > 0;
                ModelViewEventLink.Publish("fuel_levels_changed", FuelAmount);
            }
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            // The cells may have been put in or taken out through the tank's slot.
            RefreshFuelLevels();
            if (!HasPower)
            {
                return;
            }

            _currentCellBurnTime += deltaTime;
            if (_currentCellBurnTime >= CellBurnTime)
            {
                _currentCellBurnTime = 0f;
                _fuelTanks.Find(fuelTank => fuelTank.HasFuel()).RemoveFuel();
                RefreshFuelLevels();
            }
        }

        public bool Use(PlayerViewController pvc = null)
        {
            if (pvc != null)
            {
                pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams(new Dictionary<string, object>()
                {
                    {"custom_panel", "PowerControlUnitPanel"},
                    {"model", this},
                    {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["power_control_unit_panel"]}
                });
            }

            return true;
        }

        /// <summary>
        /// The tanks keep no link to a unit that is gone.
        /// </summary>
        public override void OnManualDestroy()
        {
            foreach (var fuelTank in _fuelTanks)
            {
                fuelTank.EraseLinkToPcu();
            }

            _fuelTanks.Clear();
            ElectricityManager.Instance.RemovePowerControlUnit(this);
        }
    }
}
