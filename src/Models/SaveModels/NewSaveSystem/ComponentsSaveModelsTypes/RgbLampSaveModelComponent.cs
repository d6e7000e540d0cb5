/*
 * Saves and loads one lamp colour as a save-model component tagged "rgb_lamp". The JSON
 * constructor chains to the parameterless one, so TypeName is set before the colour is read. The
 * colour is written back under the same "LampColor" key it is read from.
 */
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
            LampColor = json.GetColorField("LampColor");
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("LampColor", LampColor);
            return json;
        }
    }
}
