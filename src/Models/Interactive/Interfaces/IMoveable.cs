using Controllers.Characters.PlayerControllers;

namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// Something the player can pick up, carry and put down; Grab is false when it refuses.
    /// </summary>
    public interface IMoveable
    {
        bool Grab(PlayerViewController player);

        void Place();
    }
}
