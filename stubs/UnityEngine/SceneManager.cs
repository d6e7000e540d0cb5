// Stand-in of Unity's scene manager for running the game here: a scene is the prefab
// Scenes/<name> under Resources, holding the objects the Unity scene would hold. As in Unity, a
// scene loads at the start of the next frame: the objects of the scene before are destroyed, then
// the new scene's objects are made.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private const string ScenesFolder = "Scenes/";

        private static Scene _activeScene = new Scene { name = string.Empty };
        private static string _pendingScene;

        public static Scene GetActiveScene()
        {
            return _activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            if (Resources.Load<GameObject>(ScenesFolder + sceneName) == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: there is no such scene.");
                return;
            }

            _pendingScene = sceneName;
        }

        /// <summary>
        /// A fresh world has no scene loaded nor to load.
        /// </summary>
        internal static void Reset()
        {
            _activeScene = new Scene { name = string.Empty };
            _pendingScene = null;
        }

        internal static void LoadPendingScene()
        {
            if (_pendingScene == null)
            {
                return;
            }

            var scene = Resources.Load<GameObject>(ScenesFolder + _pendingScene);
            _activeScene = new Scene { name = _pendingScene };
            _pendingScene = null;
            EngineLoop.DestroySceneObjects();
            Object.Instantiate(scene).name = scene.name;
        }
    }
}
