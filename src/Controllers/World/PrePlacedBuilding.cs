using Models.Interactive;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Controllers.World
{
    /// <summary>
    /// The owner object of a building placed in the level (market, oil refinery, safe-house
    /// terminal): it initialises, saves and ticks the building's components. Saved under
    /// BuildingId as TemplateName, so the level matches save models back to buildings by that id;
    /// the components read their own data from the PrePlacedBuildings reference.
    /// </summary>
    public class PrePlacedBuilding : GameObjectMainComponent
    {
        /// <summary>
        /// Unique among the pre-placed buildings of a scene.
        /// </summary>
        public string BuildingId;

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            var saveModel = new BaseComponentsSaveModel();
            saveModel.TemplateName = BuildingId;
            return saveModel;
        }
    }
}
