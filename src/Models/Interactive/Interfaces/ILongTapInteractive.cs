namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// Something the player uses by holding the use button.
    /// </summary>
    public interface ILongTapInteractive
    {
        void ByLongTapUse();
    }
}
