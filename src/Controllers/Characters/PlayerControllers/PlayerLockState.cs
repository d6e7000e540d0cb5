namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// How far the player's control is locked: not at all, movement only, or fully. The unlocked
    /// state is written NoLock, NotLocked and None.
    /// </summary>
    public enum PlayerLockState
    {
        NoLock = 0,
        NotLocked = 0,
        None = 0,
        LockMovement,
        FullLock
    }
}
