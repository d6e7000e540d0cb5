/*
 * Loads the saved game and writes it back. On load, the stored user save data is decompressed and
 * then decrypted, or a test save reference is used instead, and the result is passed to a new
 * SaveModel. On save, current world data is collected into that same SaveModel instance and handed
 * to a SaveDataJob for writing. Initialize must run before anything else, because every other
 * method uses the references it caches and the job component it adds. GetInitialSavedGameData must
 * run before saving, since SaveGame and GrabGameWorldDataToSaveModel use the model it creates.
 */
using Controllers.MainManagers;
using Controllers.MainManagers.GameReferences;
using Models.SaveModels;
using Controllers.Network;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.Save
{
    public class SaveLoadManager : MonoBehaviour
    {
        /// <summary>
        /// Each call adds another SaveDataJob component to this object. Passing the API to it sets
        /// a static field, so every SaveDataJob instance shares that API.
        /// </summary>
        public void Initialize()
        {
            //Get link for main game logic manager
            _gameManager = GameManager.Instance;
            _mainGameLogic = _gameManager.DataManager.MainGameLogic;
            _networkApi = _gameManager.DataManager.NetworkPart.NetworkApi;
            _socialManager = _gameManager.DataManager.NetworkPart.SocialManager;
            _saveDataJob = gameObject.AddComponent<SaveDataJob>();
            _saveDataJob.Initialize(_networkApi);
        }

        public SaveModel GetInitialSavedGameData()
        {
            var jsonData = GetSavedGameJsonString();
            return CreateWorldSaveModel(jsonData);
        }

        /// <summary>
        /// Empties the stored save data and refreshes LocalUserData from the user's serialized
        /// JSON. HasUpdate, which SaveDataJob sets to true after each write, is cleared. The cached
        /// SaveModel is left untouched.
        /// </summary>
        public void ClearSaveModel()
        {
            _networkApi.User.SaveData = string.Empty;
            _networkApi.LocalUserData = _networkApi.User.GetSerializedJson().ToString();
            _networkApi.HasUpdate = false;
        }

        //That method returns saved string data from the test save or the user data
        private string GetSavedGameJsonString()
        {
            // If the test save is off and the user has no save data, the empty string is what
            // reaches the SaveModel constructor.
            var savedData = string.Empty;
            ReferencesManager referencesManager = _gameManager.DataManager.ResourcesManager.ReferencesManager;
            // The testing flag takes precedence, so any user save data is ignored while it is set.
            if (GameManager.Instance.DataManager.Utilities.GameTestingDataManager.LoadFromTestSave)
            {
                savedData = referencesManager.GetReference(ReferencesNames.SaveGameTest);
            }
            else if (!string.IsNullOrEmpty(_networkApi.User.SaveData))
            {
                // Decompression comes before decryption, the reverse of SaveDataJob, which
                // encrypts first and then compresses.
                string tempSaveData = StringCompression.Decompress(_networkApi.User.SaveData);

                savedData = AES.Decrypt(tempSaveData, "<SAVE_ENCRYPTION_KEY>");
            }


            return savedData;
        }

        //That method create save model for whole game world
        private SaveModel CreateWorldSaveModel(string json = "")
        {
            _gameWorldSaveModel = new SaveModel(json);
            return _gameWorldSaveModel;
        }

        public SaveModel GetCurrentSaveModel()
        {
            return _gameWorldSaveModel;
        }

        /// <summary>
        /// Grabbing comes first so the job receives the current world state. IsEmpty is set on the
        /// same instance that was handed to the job. The onBed argument does not affect this
        /// method.
        /// </summary>
        public void SaveGame(bool onBed = false)
        {
            GrabGameWorldDataToSaveModel();
            _saveDataJob.StartJob(_gameWorldSaveModel);
            _gameWorldSaveModel.IsEmpty = false;
        }

        #region Grab assets

        //This methode grabs all game data to global save model
        public void GrabGameWorldDataToSaveModel()
        {
            //Grab global world controller
            if (_gameWorldSaveModel.AllScenesSaveModel == null)
            {
                // Needed when the loaded model has no scenes container, for example on the first
                // save.
                _gameWorldSaveModel.AllScenesSaveModel = new AllScenesSaveModel();
            }

            // Player and scene data are captured only while a game level is selected. In other
            // scene types, the values from the last level save stay as they are.
            if (_mainGameLogic.LevelManager.SelectedScene.SceneType == GameScenesManagement.GameSceneType.GameLevel)
            {
                _gameWorldSaveModel.PlayerSaveModel = _mainGameLogic.GlobalWorldController.PlayerController.DataSerializationController.GetModel();
                // Keyed by scene name, so only this scene's entry is overwritten and entries for
                // other scenes are kept.
                _gameWorldSaveModel.AllScenesSaveModel.ScenesData[_mainGameLogic.LevelManager.SelectedScene.SceneName] = _mainGameLogic.LevelManager.GetModel();
            }

            // Global world data is captured on every save, whatever the scene type.
            _gameWorldSaveModel.GlobalWorldSaveModel = _mainGameLogic.GlobalWorldController.GetSaveModel();
        }


        #endregion

        #region Private members

        private SaveModel _gameWorldSaveModel;
        private GameManager _gameManager;
        private MainGameLogicManager _mainGameLogic;
        private NetworkApi _networkApi;
        private SocialManager _socialManager;

        #endregion

        #region Private job

        private SaveDataJob _saveDataJob;

        #endregion
    }
}
