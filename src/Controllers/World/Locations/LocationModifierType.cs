namespace Controllers.World.Locations
{
    /// <summary>
    /// The kinds of location modifier that a waking location publishes.
    /// </summary>
    public enum LocationModifierType
    {
        RebelBase
    }
}
