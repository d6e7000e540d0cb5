using System.Collections.Generic;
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

            return json;
        }
    }
}
