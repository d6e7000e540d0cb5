using System.Collections.Generic;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    /// <summary>
    /// The saved state of a market: the price coefficient of each of its goods, by the market's
    /// key ("buy" or "sell" plus the item name).
    /// </summary>
    public class MarketSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "market";

        public Dictionary<string, float> SavedPriceCoefficients { get; set; }

        public MarketSaveModelComponent()
        {
            TypeName = StringName;
            SavedPriceCoefficients = new Dictionary<string, float>();
        }

        public MarketSaveModelComponent(JSONObject json) : this()
        {
            var coefficients = json["SavedPriceCoefficients"];
            for (int index = 0; index < coefficients.keys.Count; index++)
            {
                SavedPriceCoefficients[coefficients.keys[index]] = (float)coefficients.list[index].n;
            }
        }

        public override JSONObject GetSerializedJson()
        {
            var coefficients = new JSONObject();
            foreach (var pair in SavedPriceCoefficients)
            {
                coefficients.AddField(pair.Key, pair.Value);
            }

            var json = new JSONObject();
            json.AddField("TypeName", TypeName);
            json.AddField("SavedPriceCoefficients", coefficients);
            return json;
        }
    }
}
