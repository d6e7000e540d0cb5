using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.SpawnZone
{
    /// <summary>
    /// The saved state of one placer of a spawn zone: where it stands, what it places and whether
    /// it is used up. Read back by its zone as the kind its zone saves.
    /// </summary>
    public class PlacerBaseSaveModel
    {
        public Vector3 Position { get; set; }
        public string ObjectName { get; set; }
        public bool PlacerEmpty { get; set; }

        public PlacerBaseSaveModel()
        {
        }

        public PlacerBaseSaveModel(JSONObject json)
        {
            Position = json.GetVector3Field("Position");
            ObjectName = json.GetStringField("ObjectName");
            PlacerEmpty = json.GetBoolField("PlacerEmpty");
        }

        public virtual JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("Position", Position);
            json.AddField("ObjectName", ObjectName);
            json.AddField("PlacerEmpty", PlacerEmpty);
            return json;
        }
    }
}
