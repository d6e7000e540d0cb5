using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    /// <summary>
    /// The saved state of one scene.
    /// </summary>
    public class SceneSaveModel
    {
        public string SceneName { get; set; }

        public SceneSaveModel()
        {
        }

        public SceneSaveModel(JSONObject json)
        {
            SceneName = json.GetStringField("SceneName");
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("SceneName", SceneName);
            return json;
        }
    }
}
