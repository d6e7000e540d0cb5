using System.Collections.Generic;
using Models.SaveModels;

namespace Controllers.World.GlobalWorldScripts
{
    /// <summary>
    /// The things of the global world besides the player: the vehicles and the player's
    /// backpacks. Restored from and saved with the global world, and ticked with it.
    /// </summary>
    public class EntityManager
    {
        public TransportManager TransportManager { get; private set; }

        public BackpacksManager BackpacksManager { get; private set; }

        public EntityManager(GlobalWorldController globalWorldController)
        {
            TransportManager = new TransportManager(globalWorldController);
            BackpacksManager = new BackpacksManager(globalWorldController);
        }

        /// <summary>
        /// A new game starts with the new-game vehicles and no backpacks.
        /// </summary>
        public void SetNewGameData()
        {
            TransportManager.SetNewGameData();
        }

        public void RestoreFromSaveModel(GlobalWorldSaveModel saveModel)
        {
            TransportManager.RestoreFromSaveModel(saveModel.Vehicles);
            BackpacksManager.RestoreFromSaveModel(saveModel.PlayerBags);
        }

        public void AddDataToSaveModel(GlobalWorldSaveModel saveModel)
        {
            saveModel.Vehicles = TransportManager.GetSaveModels();
            saveModel.PlayerBags = BackpacksManager.GetSaveModels();
        }

        public void ManualUpdate(float deltaTime)
        {
            TransportManager.ManualUpdate(deltaTime);
            BackpacksManager.ManualUpdate(deltaTime);
        }
    }
}
