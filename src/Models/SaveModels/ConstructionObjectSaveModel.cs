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
            PlacerIndex = -1;
            Children = new List<ConstructionObjectSaveModel>();
            CustomObjects = new List<ConstructionObjectSaveModel>();
            Position = json.GetVector3Field("Position");
            Rotation = json.GetVector3Field("Rotation");
            PlacerIndex = json.GetIntField("PlacerIndex");
            ReadList(json["Children"], Children);
            ReadList(json["CustomObjects"], CustomObjects);
        }

        public new JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("Position", Position);
            json.AddField("Rotation", Rotation);
            json.AddField("PlacerIndex", PlacerIndex);
            json.AddField("Children", WriteList(Children));
            json.AddField("CustomObjects", WriteList(CustomObjects));
            return json;
        }

        private static void ReadList(JSONObject json, List<ConstructionObjectSaveModel> models)
        {
            if (json != null)
            {
                foreach (var model in json.list)
                {
                    models.Add(new ConstructionObjectSaveModel(model));
                }
            }
        }

        private static JSONObject WriteList(List<ConstructionObjectSaveModel> models)
        {
            var json = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var model in models)
            {
                json.list.Add(model.GetSerializedJson());
            }

            return json;
        }
    }
}
