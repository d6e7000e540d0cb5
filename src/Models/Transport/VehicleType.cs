namespace Models.Transport
{
    /// <summary>
    /// The kinds of vehicle; each has its own model and scene view.
    /// </summary>
    public enum VehicleType
    {
        Car,
        Boat
    }
}
