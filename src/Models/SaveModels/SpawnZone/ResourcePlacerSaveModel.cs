using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels.SpawnZone
{
    /// <summary>
    /// A placer of a resource producer or a world item; Products are the producer's products left
    /// by item name, null while the producer has not been mined.
    /// </summary>
    public class ResourcePlacerSaveModel : PlacerBaseSaveModel
    {
        public Dictionary<string, int> Products { get; set; }

        public ResourcePlacerSaveModel()
        {
        }

        public ResourcePlacerSaveModel(JSONObject json) : base(json)
        {
            var products = json.GetField("Products");
            if (products != null && !products.IsNull)
            {
                Products = products.ConvertToDictStringInt();
            }
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            if (Products != null)
            {
                var products = new JSONObject();
                foreach (var pair in Products)
                {
                    products.AddField(pair.Key, pair.Value);
                }

                json.AddField("Products", products);
            }

            return json;
        }
    }
}
