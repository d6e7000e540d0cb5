using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The power unit's panel, shown as the "PowerControlUnitPanel" custom panel with the unit as
    /// "model": whether the unit gives power, and the gasoline cells in its linked tanks.
    /// </summary>
    public class PowerControlUnitPanel : UiBasePanelView, IModelViewSubscriber
    {
        [SerializeField]
        private UILabel _powerStateLabel;
        [SerializeField]
        private UILabel _fuelAmountLabel;

        private PowerControlUnitInteractive _unit;

        protected override void OnInitialize()
        {
            _unit = ShowParams["model"] as PowerControlUnitInteractive;
            _unit.ModelViewEventLink.Subscribe(this);
            Refresh();
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "fuel_levels_changed")
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            var powerState = _unit.HasPower ? DevicePowerState.HasPower : DevicePowerState.NoPower;
            _powerStateLabel.text = Localization.Get(powerState.ToString());
            _fuelAmountLabel.text = _unit.FuelAmount.ToString();
        }

        private void OnDestroy()
        {
            if (_unit != null)
            {
                _unit.ModelViewEventLink.Unsubscribe(this);
            }
        }
    }
}
