using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    /// <summary>
    /// The saved state of a colour lamp: the colour last chosen.
    /// </summary>
    public class RgbLampSaveModelComponent : ComponentOfSaveModel
    {
        public const string StringName = "rgb_lamp";

        public Color LampColor { get; set; }

        public RgbLampSaveModelComponent()
        {
            TypeName = StringName;
        }

        public RgbLampSaveModelComponent(JSONObject json) : this()
        {
            var color = json["LampColor"];
            LampColor = new Color(color.GetFloatField("r"), color.GetFloatField("g"), color.GetFloatField("b"), color.GetFloatField("a"));
        }

        public override JSONObject GetSerializedJson()
        {
            var color = new JSONObject();
            color.AddField("r", LampColor.r);
            color.AddField("g", LampColor.g);
            color.AddField("b", LampColor.b);
            color.AddField("a", LampColor.a);

            var json = base.GetSerializedJson();
            json.AddField("LampColor", color);
            return json;
        }
    }
}
