using Models;

namespace Controllers.Mechanics.HouseElevator
{
    /// <summary>
    /// The elevator's side of its buttons: a cabin button changes the elevator's state by its type,
    /// a floor's call button calls the cabin to that floor.
    /// </summary>
    public class HouseElevatorActivatedObject : BaseActivatedObject
    {
        public InteractiveActivator UpButton;
        public InteractiveActivator DownButton;
        public InteractiveActivator StopButton;

        protected override void OnActivate(BaseActivator activator = null)
        {
            if (activator == null)
            {
                return;
            }

            var controller = GetComponent<HouseElevatorController>();
            if (activator == UpButton)
            {
                controller.ChangeStateByButton(HouseElevatorButtonType.Up);
            }
            else if (activator == DownButton)
            {
                controller.ChangeStateByButton(HouseElevatorButtonType.Down);
            }
            else if (activator == StopButton)
            {
                controller.ChangeStateByButton(HouseElevatorButtonType.Stop);
            }
            else
            {
                var floor = activator.GetComponentInParent<HouseElevatorFloor>();
                if (floor != null)
                {
                    controller.CallUpToFloor(floor);
                }
            }
        }
    }
}
