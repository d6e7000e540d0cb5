using System.Collections.Generic;
using Models.SaveModels.NewSaveSystem;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    /// <summary>
    /// The saved state of a construction piece (its components' models among it) with the pieces
    /// standing on its placers and the custom objects on its custom placers; PlacerIndex is the index of the placer it stands on in
    /// its parent's list, -1 for a piece on the ground.
    /// </summary>
    public class ConstructionObjectSaveModel : BaseComponentsSaveModel
    {
        public Vector3 Position { get; set; }

        public Vector3 Rotation { get; set; }

        public int PlacerIndex { get; set; }

        public List<ConstructionObjectSaveModel> Children { get; private set; }

        public List<ConstructionObjectSaveModel> CustomObjects { get; private set; }

        public ConstructionObjectSaveModel()
        {
            PlacerIndex = -1;
            Children = new List<ConstructionObjectSaveModel>();
            CustomObjects = new List<ConstructionObjectSaveModel>();
        }

        /// <summary>
        /// The template name and the components' models are read by the base.
        /// </summary>
        public ConstructionObjectSaveModel(JSONObject json) : base(json)
        {
            Position = json.GetVector3Field("Position");
            Rotation = json.GetVector3Field("Rotation");
            PlacerIndex = json.GetIntField("PlacerIndex");
            Children = json.GetListField("Children", model => new ConstructionObjectSaveModel(model)) ?? new List<ConstructionObjectSaveModel>();
            CustomObjects = json.GetListField("CustomObjects", model => new ConstructionObjectSaveModel(model)) ?? new List<ConstructionObjectSaveModel>();
        }

        public new JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("Position", Position);
            json.AddField("Rotation", Rotation);
            json.AddField("PlacerIndex", PlacerIndex);
            json.AddListField("Children", Children, model => model.GetSerializedJson());
            json.AddListField("CustomObjects", CustomObjects, model => model.GetSerializedJson());
            return json;
        }
    }
}
