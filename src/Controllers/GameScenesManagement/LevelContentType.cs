namespace Controllers.GameScenesManagement
{
    /// <summary>
    /// The parts a scene may have; MapBounds is the scene's rect on the ground (x, z);
    /// SpawnZones names the prefab of the scene's spawn zones; PrePlacedBuildings the prefab of the
    /// buildings and doors that stand in the scene; Terrain the prefab of the scene's ground and
    /// its waters; SkyboxAndWeather the prefab of its sky; Locations the prefab of its location
    /// (the rebel base).
    /// </summary>
    public enum LevelContentType
    {
        MapBounds,
        Constructions,
        SkyboxAndWeather,
        SpawnZones,
        PrePlacedBuildings,
        Terrain,
        Locations
    }
}
