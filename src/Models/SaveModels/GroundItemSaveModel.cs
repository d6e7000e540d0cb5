using Models.SaveModels.NewSaveSystem;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    /// <summary>
    /// The saved state of an item placed on the ground: its template's name, position and rotation,
    /// and its components' models.
    /// </summary>
    public class GroundItemSaveModel : BaseComponentsSaveModel
    {
        public Vector3 Position { get; set; }

        public Vector3 Rotation { get; set; }

        public GroundItemSaveModel()
        {
        }

        /// <summary>
        /// The template name and the components' models are read by the base.
        /// </summary>
        public GroundItemSaveModel(JSONObject json) : base(json)
        {
            Position = json.GetVector3Field("Position");
            Rotation = json.GetVector3Field("Rotation");
        }

        public new JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("Position", Position);
            json.AddField("Rotation", Rotation);
            return json;
        }
    }
}
