namespace Controllers.MainManagers.EventManager
{
    /// <summary>
    /// The kinds of in-game events; the code names none yet.
    /// </summary>
    public enum InGameEvents
    {
    }
}
