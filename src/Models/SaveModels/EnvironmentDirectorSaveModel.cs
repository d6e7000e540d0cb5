using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    /// <summary>
    /// The environment director's part of a scene save: the environment objects' states by world
    /// id and when the last storm came.
    /// </summary>
    public class EnvironmentDirectorSaveModel
    {
        public Dictionary<string, EnviromentSaveModel> StaticEnvironmentSaveModels { get; set; }

        public DateTime LastStormEventTime { get; set; }

        public EnvironmentDirectorSaveModel()
        {
            StaticEnvironmentSaveModels = new Dictionary<string, EnviromentSaveModel>();
        }

        public EnvironmentDirectorSaveModel(JSONObject json) : this()
        {
            LastStormEventTime = json.GetDateTimeField("LastStormEventTime");
            var models = json.GetField("StaticEnvironmentSaveModels");
            if (models != null)
            {
                for (int i = 0; i < models.keys.Count; i++)
                {
                    StaticEnvironmentSaveModels.Add(models.keys[i], new EnviromentSaveModel(models.list[i]));
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("LastStormEventTime", LastStormEventTime);
            var models = new JSONObject();
            foreach (var pair in StaticEnvironmentSaveModels)
            {
                // A model of another kind was stored as null and is left out.
                if (pair.Value != null)
                {
                    models.AddField(pair.Key, pair.Value.GetSerializedJson());
                }
            }

            json.AddField("StaticEnvironmentSaveModels", models);
            return json;
        }
    }
}
