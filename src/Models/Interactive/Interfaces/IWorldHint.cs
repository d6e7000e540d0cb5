namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// Something that shows a hint text while the player looks at it.
    /// </summary>
    public interface IWorldHint
    {
        string GetHint();
    }
}
