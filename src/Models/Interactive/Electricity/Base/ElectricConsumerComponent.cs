using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Technics;

namespace Models.Interactive.Electricity.Base
{
    /// <summary>
    /// A device that uses a building's electricity: it works while a switch of its building has
    /// power and is on; each change is sent as "consumer_state_changed" with the new state.
    /// </summary>
    public class ElectricConsumerComponent : GameObjectIndependentComponent
    {
        public ModelViewEventLink ModelViewEventLink { get; private set; }

        public DeviceWorkState WorkState { get; private set; }

        private void Awake()
        {
            ModelViewEventLink = new ModelViewEventLink();
            WorkState = DeviceWorkState.NotWorking;
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            var workState = DeviceWorkState.NotWorking;
            foreach (var switchComponent in ElectricityManager.GetBuildingDevices<ElectricSwitchComponent>(ElectricityManager.GetBuilding(this)))
            {
                if (switchComponent.PowerState == DevicePowerState.HasPower && switchComponent.ActivityState == DeviceActivityState.OnState)
                {
                    workState = DeviceWorkState.Working;
                }
            }

            if (workState != WorkState)
            {
                WorkState = workState;
                ModelViewEventLink.Publish("consumer_state_changed", WorkState);
            }
        }
    }
}
