using Controllers.GlobalMapViewScripts;
using Controllers.MainManagers.EventBus;
using Controllers.Map;
using Controllers.World.Temperature;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.World.GlobalWorldScripts
{
    /// <summary>
    /// The world beyond the loaded scene: the map's places, the game clock, the temperature, the
    /// player's model and the other things of the world (vehicles, backpacks), restored from the
    /// save or started anew, and the map that shows them.
    /// </summary>
    public class GlobalWorldController : MonoBehaviour
    {
        private GameTimeController _gameTimeController;

        public GlobalPlayerController PlayerController { get; private set; }

        public GlobalMapPlaceManager GlobalMapPlaceManager { get; private set; }

        public GameTemperatureController GameTemperatureController { get; private set; }

        public EntityManager EntityManager { get; private set; }

        public GlobalMapView GlobalMapView { get; private set; }

        /// <summary>
        /// The map view is built last, as it shows the player and the world's things; it reads this
        /// controller through MainGameLogic, which holds it before Initialize is called.
        /// </summary>
        public void Initialize(SaveModel saveModel)
        {
            GlobalMapPlaceManager = new GlobalMapPlaceManager();
            _gameTimeController = new GameTimeController();
            GameTemperatureController = new GameTemperatureController();
            if (saveModel.IsEmpty == false)
            {
                _gameTimeController.SetCurrentCycleTime(saveModel.PlayerSaveModel.CurrentCycleTime);
                _gameTimeController.SetCurrentGameDay(saveModel.PlayerSaveModel.CurrentGameDay);
            }

            PlayerController = new GlobalPlayerController(this);
            PlayerController.DataSerializationController.RestoreDataFromSaveModel(saveModel);
            EventBus.Instance.Subscribe(Topic.KilledByPlayer, PlayerController.PlayerSkillsController);

            EntityManager = new EntityManager(this);
            if (saveModel.IsEmpty == false && saveModel.GlobalWorldSaveModel != null)
            {
                EntityManager.RestoreFromSaveModel(saveModel.GlobalWorldSaveModel);
            }
            else
            {
                EntityManager.SetNewGameData();
            }

            GlobalMapView = AssetResourcesManager.AddChildFromReference(gameObject, "GlobalMap").GetComponent<GlobalMapView>();
            GlobalMapView.Initialize();
        }

        public GlobalWorldSaveModel GetSaveModel()
        {
            var saveModel = new GlobalWorldSaveModel
            {
                PlayerScene = PlayerController.CurrentPlaceOnGlobalMap.PlaceData.SceneName,
                PlayerPosition = PlayerController.LocalPosition,
                PlayerRotation = PlayerController.LocalRotation
            };
            EntityManager.AddDataToSaveModel(saveModel);
            return saveModel;
        }

        /// <summary>
        /// Shows only the map itself; the map panel that calls this shows itself.
        /// </summary>
        public void ShowMap()
        {
            GlobalMapView.ShowMap();
        }

        public void HideMap()
        {
            GlobalMapView.HideMap();
        }

        /// <summary>
        /// Travel to the tapped place: the player gets out of the vehicle they are in, as by its exit
        /// button, which stops its engine; the current scene is saved, the player is put at the
        /// place's respawn point, and the place's scene is loaded. A tap on the player's own place
        /// does nothing.
        /// </summary>
        public void OnMapPlaceClicked(GlobalMapPlace place)
        {
            if (place == PlayerController.CurrentPlaceOnGlobalMap)
            {
                return;
            }

            var mainGameLogic = GameManager.Instance.DataManager.MainGameLogic;
            mainGameLogic.LevelManager.Player.WorldInteractionController.ExitFromCurrentVehicle();
            mainGameLogic.SaveLoadManager.SaveGame();
            HideMap();
            GlobalMapView.ClearLocalViews();
            PlayerController.UpdateLocalPosition(place, place.PlaceData.RespawnPosition, PlayerController.LocalRotation);
            mainGameLogic.LoadLevel(place.PlaceData);
        }

        public void ManualUpdate(float deltaTime)
        {
            _gameTimeController.ManualUpdate(deltaTime);
            PlayerController.ManualUpdate(deltaTime);
            EntityManager.ManualUpdate(deltaTime);
        }

        private void OnDestroy()
        {
            if (PlayerController != null)
            {
                EventBus.Instance.Unsubscribe(Topic.KilledByPlayer, PlayerController.PlayerSkillsController);
            }
        }
    }
}
