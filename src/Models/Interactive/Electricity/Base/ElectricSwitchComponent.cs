using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Technics;

namespace Models.Interactive.Electricity.Base
{
    /// <summary>
    /// The switch of a building's electricity: it has power while a power unit of its building
    /// gives some, and is on or off; each change is sent as "switch_state_changed". A new switch is
    /// on.
    /// </summary>
    public class ElectricSwitchComponent : GameObjectIndependentComponent
    {
        public ModelViewEventLink ModelViewEventLink { get; private set; }

        public DevicePowerState PowerState { get; private set; }

        public DeviceActivityState ActivityState { get; private set; }

        private void Awake()
        {
            ModelViewEventLink = new ModelViewEventLink();
            PowerState = DevicePowerState.NoPower;
            ActivityState = DeviceActivityState.OnState;
        }

        public void Switch()
        {
            ActivityState = ActivityState == DeviceActivityState.OnState ? DeviceActivityState.OffState : DeviceActivityState.OnState;
            ModelViewEventLink.Publish("switch_state_changed", ActivityState);
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            var powerState = ElectricityManager.Instance.HasPower(ElectricityManager.GetBuilding(this))
                ? DevicePowerState.HasPower
                : DevicePowerState.NoPower;
            if (powerState != PowerState)
            {
                PowerState = powerState;
                ModelViewEventLink.Publish("switch_state_changed", ActivityState);
            }
        }
    }
}
