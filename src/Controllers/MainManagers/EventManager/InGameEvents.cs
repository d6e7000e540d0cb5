namespace Controllers.MainManagers.EventManager
{
    /// <summary>
    /// The kinds of in-game events; the code names none.
    /// </summary>
    public enum InGameEvents
    {
    }
}
