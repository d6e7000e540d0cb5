using Controllers.Map;
using Controllers.World.Temperature;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.World.GlobalWorldScripts
{
    /// <summary>
    /// The world beyond the loaded scene: the map's places, the game clock, the temperature and the
    /// player's model, restored from the save or started anew.
    /// </summary>
    public class GlobalWorldController : MonoBehaviour
    {
        private GameTimeController _gameTimeController;

        public GlobalPlayerController PlayerController { get; private set; }

        public GlobalMapPlaceManager GlobalMapPlaceManager { get; private set; }

        public GameTemperatureController GameTemperatureController { get; private set; }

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
        }

        public GlobalWorldSaveModel GetSaveModel()
        {
            return new GlobalWorldSaveModel
            {
                PlayerScene = PlayerController.CurrentPlaceOnGlobalMap.PlaceData.SceneName,
                PlayerPosition = PlayerController.LocalPosition,
                PlayerRotation = PlayerController.LocalRotation
            };
        }

        public void ManualUpdate(float deltaTime)
        {
            _gameTimeController.ManualUpdate(deltaTime);
            PlayerController.ManualUpdate(deltaTime);
        }
    }
}
