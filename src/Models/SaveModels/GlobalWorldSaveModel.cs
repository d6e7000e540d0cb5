using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    /// <summary>
    /// Where the player is in the global world: the scene, and the position and rotation in it.
    /// </summary>
    public class GlobalWorldSaveModel
    {
        public string PlayerScene { get; set; }
        public Vector3 PlayerPosition { get; set; }
        public Vector3 PlayerRotation { get; set; }

        public GlobalWorldSaveModel()
        {
        }

        public GlobalWorldSaveModel(JSONObject json)
        {
            PlayerScene = json.GetStringField("PlayerScene");
            PlayerPosition = json.GetVector3Field("PlayerPosition");
            PlayerRotation = json.GetVector3Field("PlayerRotation");
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("PlayerScene", PlayerScene);
            json.AddField("PlayerPosition", PlayerPosition);
            json.AddField("PlayerRotation", PlayerRotation);
            return json;
        }
    }
}
