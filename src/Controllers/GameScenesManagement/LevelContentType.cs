namespace Controllers.GameScenesManagement
{
    /// <summary>
    /// The parts a scene may have; MapBounds is the scene's rect on the ground (x, z).
    /// </summary>
    public enum LevelContentType
    {
        MapBounds,
        Constructions,
        SkyboxAndWeather
    }
}
