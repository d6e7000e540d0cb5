namespace Controllers.Mechanics.HouseElevator
{
    /// <summary>
    /// The buttons in a house elevator's cabin.
    /// </summary>
    public enum HouseElevatorButtonType
    {
        Up,
        Down,
        Stop
    }
}
