using Tools.WorkWithFiles;

namespace Models.SaveModels.SpawnZone
{
    /// <summary>
    /// A placer of a creature or a fish: ObjectName is its template name, Health what it has left;
    /// PlacerEmpty means it is dead.
    /// </summary>
    public class LifeFormPlacerSaveModel : PlacerBaseSaveModel
    {
        public float Health { get; set; }

        public LifeFormPlacerSaveModel()
        {
        }

        public LifeFormPlacerSaveModel(JSONObject json) : base(json)
        {
            Health = json.GetFloatField("Health");
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("Health", Health);
            return json;
        }
    }
}
