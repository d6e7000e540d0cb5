namespace Models.Interactive.Electricity.Base
{
    /// <summary>
    /// Whether a switch is on or off.
    /// </summary>
    public enum DeviceActivityState
    {
        OnState,
        OffState
    }
}
