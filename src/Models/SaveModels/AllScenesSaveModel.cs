/*
 * Holds one SceneSaveModel per scene key and stores them under a single ScenesData field, each key
 * mapping to that scene's serialized model.
 */
using System.Collections.Generic;

namespace Models.SaveModels
{
    public class AllScenesSaveModel
    {
        public Dictionary<string, SceneSaveModel> ScenesData { get; private set; }

        public AllScenesSaveModel()
        {
            ScenesData = new Dictionary<string, SceneSaveModel>();
        }

        public AllScenesSaveModel(JSONObject json) : this()
        {
            var scenes = json["ScenesData"];
            // A JSON object's keys and list run in step, so index i pairs a scene key with its
            // model; a repeated key keeps the last one read.
            for (int index = 0; index < scenes.keys.Count; index++)
            {
                ScenesData[scenes.keys[index]] = new SceneSaveModel(scenes.list[index]);
            }
        }

        public JSONObject GetSerializedJson()
        {
            var scenes = new JSONObject();
            foreach (var scene in ScenesData)
            {
                scenes.AddField(scene.Key, scene.Value.GetSerializedJson());
            }

            var json = new JSONObject();
            json.AddField("ScenesData", scenes);
            return json;
        }
    }
}
