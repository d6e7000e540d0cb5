using Controllers.GameScenesManagement;
using Controllers.Save;
using Controllers.World;
using Controllers.World.GlobalWorldScripts;
using Models.SaveModels;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Controllers.MainManagers
{
    /// <summary>
    /// The game's logic: the save manager with the saved game, the global world with the player's
    /// model, then the level of the scene the player is in; each is ticked every frame.
    /// </summary>
    public class MainGameLogicManager : MonoBehaviour
    {
        public SaveLoadManager SaveLoadManager { get; private set; }

        public GlobalWorldController GlobalWorldController { get; private set; }

        public LevelManager LevelManager { get; private set; }

        public void Initialize()
        {
            SaveLoadManager = AssetResourcesManager.CreateEmptyGameObject("SaveLoadManager", transform).AddComponent<SaveLoadManager>();
            SaveLoadManager.Initialize();
            var saveModel = SaveLoadManager.GetInitialSavedGameData();

            GlobalWorldController = AssetResourcesManager.CreateEmptyGameObject("GlobalWorldController", transform).AddComponent<GlobalWorldController>();
            GlobalWorldController.Initialize(saveModel);

            // An engine scene that the data names (the benchmark's) plays its own level; the game's
            // first scene plays the level of the player's place.
            GlobalMapPlace loadedScenePlace;
            GlobalWorldController.GlobalMapPlaceManager.GlobalMapPlaces.TryGetValue(SceneManager.GetActiveScene().name, out loadedScenePlace);
            CreateLevel((loadedScenePlace ?? GlobalWorldController.PlayerController.CurrentPlaceOnGlobalMap).PlaceData);
        }

        /// <summary>
        /// Leaves the current level for the scene's, restored from the current save.
        /// </summary>
        public void LoadLevel(GameSceneData scene)
        {
            LevelManager.ManualDestroy();
            CreateLevel(scene);
        }

        private void CreateLevel(GameSceneData scene)
        {
            var saveModel = SaveLoadManager.GetCurrentSaveModel();
            SceneSaveModel sceneSaveModel = null;
            if (saveModel.AllScenesSaveModel != null)
            {
                saveModel.AllScenesSaveModel.ScenesData.TryGetValue(scene.SceneName, out sceneSaveModel);
            }

            LevelManager = AssetResourcesManager.CreateEmptyGameObject("LevelManager", transform).AddComponent<LevelManager>();
            LevelManager.Initialize(scene, sceneSaveModel);
        }

        public void ManualUpdate(float deltaTime)
        {
            GlobalWorldController.ManualUpdate(deltaTime);
            LevelManager.ManualUpdate(deltaTime);
        }
    }
}
