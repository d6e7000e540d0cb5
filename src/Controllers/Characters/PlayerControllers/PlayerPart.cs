namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// The marked parts of the player's prefab.
    /// </summary>
    public enum PlayerPart
    {
        Base,
        InHandWorldItemPoint,
        MainPlayerCamera,
        LongDistancePlayerCamera,
        HandsCamera
    }
}
