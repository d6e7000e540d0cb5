using System.Collections.Generic;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The fuel tank's panel, shown as the "FuelTankPanel" custom panel with the tank as "model":
    /// the tank's cell slot, and a button for each power unit of the tank's building (named after
    /// the unit's id), whose "Linked" mark shows while the tank feeds that unit. A tap links the
    /// tank to the unit, or unlinks it from the unit it feeds.
    /// </summary>
    public class FuelTankPanel : UiBasePanelView
    {
        [SerializeField]
        private ItemHolderSlotViewController _fuelSlotView;
        [SerializeField]
        private GameObject _unitButtonTemplate;

        private readonly List<GameObject> _unitButtons = new List<GameObject>();
        private FuelTankInteractive _tank;

        protected override void OnInitialize()
        {
            _tank = ShowParams["model"] as FuelTankInteractive;
            _fuelSlotView.Initialize();
            _fuelSlotView.SetItemHolderSlot(_tank.SourceGasolineCellSlot);
            _fuelSlotView.UpdateView();
            _tank.SourceGasolineCellSlot.OnItemChange += OnFuelSlotChanged;

            _unitButtonTemplate.SetActive(false);
            var units = ElectricityManager.GetBuildingDevices<PowerControlUnitInteractive>(ElectricityManager.GetBuilding(_tank));
            for (int index = 0; index < units.Count; index++)
            {
                var button = Instantiate(_unitButtonTemplate, _unitButtonTemplate.transform.parent);
                button.name = units[index].Id;
                button.SetActive(true);
                button.GetComponentInChildren<UILabel>().text = (index + 1).ToString();
                string unitId = units[index].Id;
                UIEventListener.Get(button).onClick += go => OnUnitButtonClicked(unitId);
                _unitButtons.Add(button);
            }

            RefreshLinks();
        }

        private void OnUnitButtonClicked(string unitId)
        {
            // An unknown id such as "none" unlinks the tank.
            _tank.SetPcu(_tank.GetParentPcuId() == unitId ? "none" : unitId);
            RefreshLinks();
        }

        private void RefreshLinks()
        {
            foreach (var button in _unitButtons)
            {
                button.transform.Find("Linked").gameObject.SetActive(button.name == _tank.GetParentPcuId());
            }
        }

        private void OnFuelSlotChanged()
        {
            _tank.OnFuelSlotChanged();
            _fuelSlotView.UpdateView();
        }

        private void OnDestroy()
        {
            if (_tank != null)
            {
                _tank.SourceGasolineCellSlot.OnItemChange -= OnFuelSlotChanged;
            }
        }
    }
}
