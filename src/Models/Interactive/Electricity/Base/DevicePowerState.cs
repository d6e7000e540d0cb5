namespace Models.Interactive.Electricity.Base
{
    /// <summary>
    /// Whether an electric device gets power from a power unit of its building.
    /// </summary>
    public enum DevicePowerState
    {
        NoPower,
        HasPower
    }
}
