using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Electricity.Base;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// A switch's panel, shown as the "ElectricSwitchPanel" custom panel with the switch as
    /// "switch_interactive": whether it has power, whether it is on, and a button that switches it.
    /// </summary>
    public class ElectricSwitchPanel : UiBasePanelView, IModelViewSubscriber
    {
        [SerializeField]
        private UILabel _powerStateLabel;
        [SerializeField]
        private UILabel _activityStateLabel;
        [SerializeField]
        private GameObject _switchButton;

        private ElectricSwitchComponent _switch;

        protected override void OnInitialize()
        {
            _switch = ShowParams["switch_interactive"] as ElectricSwitchComponent;
            _switch.ModelViewEventLink.Subscribe(this);
            UIEventListener.Get(_switchButton).onClick += go => _switch.Switch();
            Refresh();
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "switch_state_changed")
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            _powerStateLabel.text = Localization.Get(_switch.PowerState.ToString());
            _activityStateLabel.text = Localization.Get(_switch.ActivityState.ToString());
        }

        private void OnDestroy()
        {
            if (_switch != null)
            {
                _switch.ModelViewEventLink.Unsubscribe(this);
            }
        }
    }
}
