using System;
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

            var spawnZones = json.GetField("SpawnZonesSaveModels");
            if (spawnZones != null)
            {
                SpawnZonesSaveModels = new List<SpawnZoneSaveModel>();
                foreach (var spawnZone in spawnZones.list)
                {
                    SpawnZonesSaveModels.Add(new SpawnZoneSaveModel(spawnZone));
                }
            }

            var underfoot = json.GetField("UnderfootResourcesSpawnSaveModel");
            if (underfoot != null)
            {
                UnderfootResourcesSpawnSaveModel = new UnderfootResourcesSpawnSaveModel(underfoot);
            }

            BaseBuildingItems = ReadList(json["BaseBuildingItems"], item => new GroundItemSaveModel(item));
            ConstructionObjects = ReadList(json["ConstructionObjects"], item => new ConstructionObjectSaveModel(item));
            GroundItems = ReadList(json["GroundItems"], item => new GroundItemSaveModel(item));
            PrePlacedBuildingsSaveModels = ReadList(json["PrePlacedBuildingsSaveModels"], item => new BaseComponentsSaveModel(item));
            var director = json.GetField("EnvironmentDirectorSaveModel");
            if (director != null)
            {
                EnvironmentDirectorSaveModel = new EnvironmentDirectorSaveModel(director);
            }

            LocationsSaveModels = ReadList(json["LocationsSaveModels"], item => new BaseComponentsSaveModel(item));
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("SceneName", SceneName);

            if (SpawnZonesSaveModels != null)
            {
                var spawnZones = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var spawnZone in SpawnZonesSaveModels)
                {
                    spawnZones.list.Add(spawnZone.GetSerializedJson());
                }

                json.AddField("SpawnZonesSaveModels", spawnZones);
            }

            if (UnderfootResourcesSpawnSaveModel != null)
            {
                json.AddField("UnderfootResourcesSpawnSaveModel", UnderfootResourcesSpawnSaveModel.GetSerializedJson());
            }

            WriteList(json, "BaseBuildingItems", BaseBuildingItems, item => item.GetSerializedJson());
            WriteList(json, "ConstructionObjects", ConstructionObjects, item => item.GetSerializedJson());
            WriteList(json, "GroundItems", GroundItems, item => item.GetSerializedJson());
            WriteList(json, "PrePlacedBuildingsSaveModels", PrePlacedBuildingsSaveModels, item => item.GetSerializedJson());
            if (EnvironmentDirectorSaveModel != null)
            {
                json.AddField("EnvironmentDirectorSaveModel", EnvironmentDirectorSaveModel.GetSerializedJson());
            }

            WriteList(json, "LocationsSaveModels", LocationsSaveModels, item => item.GetSerializedJson());
            return json;
        }

        private static List<T> ReadList<T>(JSONObject json, Func<JSONObject, T> read)
        {
            return json == null ? null : json.list.ConvertAll(item => read(item));
        }

        private static void WriteList<T>(JSONObject json, string name, List<T> items, Func<T, JSONObject> write)
        {
            if (items != null)
            {
                var list = new JSONObject(JSONObject.Type.ARRAY);
                list.list.AddRange(items.ConvertAll(item => write(item)));
                json.AddField(name, list);
            }
        }
    }
}
