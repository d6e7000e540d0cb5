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
            TransportManager = new TransportManager();
            BackpacksManager = new BackpacksManager(globalWorldController);
        }

        public void RestoreFromSaveModel(GlobalWorldSaveModel saveModel)
        {
            BackpacksManager.RestoreFromSaveModel(saveModel.PlayerBags);
        }

        public void AddDataToSaveModel(GlobalWorldSaveModel saveModel)
        {
            saveModel.PlayerBags = BackpacksManager.GetSaveModels();
        }

        public void ManualUpdate(float deltaTime)
        {
            TransportManager.ManualUpdate(deltaTime);
            BackpacksManager.ManualUpdate(deltaTime);
        }
    }
}
