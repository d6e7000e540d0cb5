using Controllers.GameScenesManagement;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.World
{
    /// <summary>
    /// The loaded scene: it creates the level's parts, restores them from the scene's save, ticks
    /// them and gathers their save.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        public GameSceneData SelectedScene { get; private set; }

        public ObjectPoolController ObjectPoolController { get; private set; }

        public ItemCreationManager ItemCreationManager { get; private set; }

        public void Initialize(GameSceneData selectedScene, SceneSaveModel sceneSaveModel)
        {
            SelectedScene = selectedScene;

            ObjectPoolController = AssetResourcesManager.CreateEmptyGameObject("ObjectPoolController", transform).AddComponent<ObjectPoolController>();
            ObjectPoolController.Initialize();

            ItemCreationManager = AssetResourcesManager.CreateEmptyGameObject("ItemCreationManager", transform).AddComponent<ItemCreationManager>();
            ItemCreationManager.Initialize();
        }

        public SceneSaveModel GetModel()
        {
            return new SceneSaveModel { SceneName = SelectedScene.SceneName };
        }

        public void ManualUpdate(float deltaTime)
        {
        }
    }
}
