namespace Controllers.Mechanics.HouseElevator
{
    /// <summary>
    /// What a house elevator does: stands, goes up or down floor by floor, goes to a called floor,
    /// or stops at the next floor.
    /// </summary>
    public enum HouseElevatorState
    {
        Stop,
        MovingUp,
        MovingDown,
        MovingToFloor,
        Stopping
    }
}
