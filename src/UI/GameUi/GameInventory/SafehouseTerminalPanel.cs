using Controllers.World;
using Controllers.World.Technics.SafeHouse;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The safe-house terminal's panel, shown as the "SafehouseTerminalPanel" custom panel with the
    /// terminal as "model": the terminal's fuel slot, and a button for each other terminal (named
    /// after its id) that asks the terminal to teleport the player there.
    /// </summary>
    public class SafehouseTerminalPanel : UiBasePanelView
    {
        [SerializeField]
        private ItemHolderSlotViewController _fuelSlotView;
        [SerializeField]
        private GameObject _targetButtonTemplate;

        private SafeHouseTerminalController _terminal;

        protected override void OnInitialize()
        {
            _terminal = ShowParams["model"] as SafeHouseTerminalController;
            _fuelSlotView.Initialize();
            _fuelSlotView.SetItemHolderSlot(_terminal.FuelSlot);
            _fuelSlotView.UpdateView();

            _targetButtonTemplate.SetActive(false);
            foreach (var target in FindObjectsOfType<SafeHouseTerminalController>())
            {
                if (target == _terminal)
                {
                    continue;
                }

                var button = Instantiate(_targetButtonTemplate, _targetButtonTemplate.transform.parent);
                button.name = target.SafeHouseId.ToString();
                button.SetActive(true);
                button.GetComponentInChildren<UILabel>().text = Localization.Get(target.GetComponent<PrePlacedBuilding>().BuildingId);
                int targetId = target.SafeHouseId;
                UIEventListener.Get(button).onClick += go => OnTeleportButtonClicked(targetId);
            }
        }

        /// <summary>
        /// The terminal refuses a teleport to itself, to an unknown terminal or without enough
        /// fuel; a refused teleport leaves the panel open.
        /// </summary>
        public bool OnTeleportButtonClicked(int targetSafeHouseId)
        {
            return _terminal.TryTeleportPlayer(targetSafeHouseId);
        }
    }
}
