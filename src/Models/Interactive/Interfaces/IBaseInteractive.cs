using Controllers.Characters.PlayerControllers;

namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// Something the player uses with the use button; false when the player cannot use it.
    /// </summary>
    public interface IBaseInteractive
    {
        bool Use(PlayerViewController pvc = null);
    }
}
