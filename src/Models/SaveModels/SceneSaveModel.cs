/*
 * Holds everything saved for one scene: its name, spawn zones, underfoot spawner, base-building
 * and ground items, constructions, pre-placed buildings, environment director and locations. Load
 * and save mirror each other key for key. The lists go through GetListField and AddListField,
 * using each element's own constructor or serializer. The underfoot spawner and the environment
 * director are optional: each is read only when its field exists and written only when it is set.
 */
using System.Collections.Generic;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.SpawnZone;
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    /// <summary>
    /// The saved state of one scene.
    /// </summary>
    public class SceneSaveModel
    {
        public string SceneName { get; set; }

        /// <summary>
        /// Every spawn zone of the scene (producers, world items, creatures, fish), by ZoneId.
        /// </summary>
        public List<SpawnZoneSaveModel> SpawnZonesSaveModels { get; set; }

        /// <summary>
        /// Null when the scene's saved JSON has no underfoot entry.
        /// </summary>
        public UnderfootResourcesSpawnSaveModel UnderfootResourcesSpawnSaveModel { get; set; }

        public List<GroundItemSaveModel> BaseBuildingItems { get; set; }

        /// <summary>
        /// The player's constructions: the pieces on the ground, each with the pieces on it.
        /// </summary>
        public List<ConstructionObjectSaveModel> ConstructionObjects { get; set; }

        public List<GroundItemSaveModel> GroundItems { get; set; }

        /// <summary>
        /// The pre-placed buildings of the scene (market, oil refinery, safe-house terminals), by
        /// BuildingId as TemplateName.
        /// </summary>
        public List<BaseComponentsSaveModel> PrePlacedBuildingsSaveModels { get; set; }

        /// <summary>
        /// Null when the scene's saved JSON has no director entry.
        /// </summary>
        public EnvironmentDirectorSaveModel EnvironmentDirectorSaveModel { get; set; }

        /// <summary>
        /// Every location of the scene, by LocationId as TemplateName.
        /// </summary>
        public List<BaseComponentsSaveModel> LocationsSaveModels { get; set; }

        public SceneSaveModel()
        {
        }

        public SceneSaveModel(JSONObject json)
        {
            SceneName = json.GetStringField("SceneName");

            // Each list is taken as GetListField returns it, with no fallback to an empty list
            // here. SpawnZoneSaveModel and PlayerWorldBagSaveModel, by contrast, add "?? new
            // List".
            SpawnZonesSaveModels = json.GetListField("SpawnZonesSaveModels", item => new SpawnZoneSaveModel(item));
            // GetField is compared with null so that a missing entry leaves the property unset
            // instead of building an empty model.
            var underfoot = json.GetField("UnderfootResourcesSpawnSaveModel");
            if (underfoot != null)
            {
                UnderfootResourcesSpawnSaveModel = new UnderfootResourcesSpawnSaveModel(underfoot);
            }

            BaseBuildingItems = json.GetListField("BaseBuildingItems", item => new GroundItemSaveModel(item));
            ConstructionObjects = json.GetListField("ConstructionObjects", item => new ConstructionObjectSaveModel(item));
            GroundItems = json.GetListField("GroundItems", item => new GroundItemSaveModel(item));
            // Pre-placed buildings and locations share BaseComponentsSaveModel, so both lists are
            // read with the same constructor.
            PrePlacedBuildingsSaveModels = json.GetListField("PrePlacedBuildingsSaveModels", item => new BaseComponentsSaveModel(item));
            var director = json.GetField("EnvironmentDirectorSaveModel");
            if (director != null)
            {
                EnvironmentDirectorSaveModel = new EnvironmentDirectorSaveModel(director);
            }

            LocationsSaveModels = json.GetListField("LocationsSaveModels", item => new BaseComponentsSaveModel(item));
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("SceneName", SceneName);

            json.AddListField("SpawnZonesSaveModels", SpawnZonesSaveModels, item => item.GetSerializedJson());
            // Optional entries are written only when set, which matches the null checks the
            // constructor makes on load.
            if (UnderfootResourcesSpawnSaveModel != null)
            {
                json.AddField("UnderfootResourcesSpawnSaveModel", UnderfootResourcesSpawnSaveModel.GetSerializedJson());
            }

            json.AddListField("BaseBuildingItems", BaseBuildingItems, item => item.GetSerializedJson());
            json.AddListField("ConstructionObjects", ConstructionObjects, item => item.GetSerializedJson());
            json.AddListField("GroundItems", GroundItems, item => item.GetSerializedJson());
            json.AddListField("PrePlacedBuildingsSaveModels", PrePlacedBuildingsSaveModels, item => item.GetSerializedJson());
            if (EnvironmentDirectorSaveModel != null)
            {
                json.AddField("EnvironmentDirectorSaveModel", EnvironmentDirectorSaveModel.GetSerializedJson());
            }

            json.AddListField("LocationsSaveModels", LocationsSaveModels, item => item.GetSerializedJson());
            return json;
        }
    }
}
