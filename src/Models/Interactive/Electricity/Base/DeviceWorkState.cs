namespace Models.Interactive.Electricity.Base
{
    /// <summary>
    /// Whether an electric consumer works.
    /// </summary>
    public enum DeviceWorkState
    {
        NotWorking,
        Working
    }
}
