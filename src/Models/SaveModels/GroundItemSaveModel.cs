using Models.SaveModels.NewSaveSystem;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    /// <summary>
    /// The saved state of an item placed on the ground: its template's name, position and rotation.
    /// </summary>
    public class GroundItemSaveModel : BaseComponentsSaveModel
    {
        public Vector3 Position { get; set; }

        public Vector3 Rotation { get; set; }

        public GroundItemSaveModel()
        {
        }

        public GroundItemSaveModel(JSONObject json)
        {
            TemplateName = json.GetStringField("TemplateName");
            Position = json.GetVector3Field("Position");
            Rotation = json.GetVector3Field("Rotation");
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("TemplateName", TemplateName);
            json.AddField("Position", Position);
            json.AddField("Rotation", Rotation);
            return json;
        }
    }
}
