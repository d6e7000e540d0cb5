namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// How far the player's control is locked: not at all, movement only, or fully.
    /// </summary>
    public enum PlayerLockState
    {
        NotLocked = 0,
        LockMovement,
        FullLock
    }
}
