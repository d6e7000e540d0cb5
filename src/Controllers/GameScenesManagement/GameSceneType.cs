/*
 * The kinds of scene, parsed by name from each scene's scene_type.
 */
namespace Controllers.GameScenesManagement
{
    public enum GameSceneType
    {
        GameLevel,
        Benchmark
    }
}
