/*
 * Parses the whole save text and splits it into the player, global world and all-scenes models.
 * Input with no "PlayerSaveModel" field counts as empty, and all three stay null.
 */
using Models.SaveModels.Player;

namespace Models.SaveModels
{
    /// <summary>
    /// The whole saved game: the player, the global world and each scene. Made from an empty text,
    /// it is empty: a new game.
    /// </summary>
    public class SaveModel
    {
        public bool IsEmpty { get; set; }
        public PlayerSaveModel PlayerSaveModel { get; set; }
        public GlobalWorldSaveModel GlobalWorldSaveModel { get; set; }
        public AllScenesSaveModel AllScenesSaveModel { get; set; }

        public SaveModel(string json)
        {
            var data = new JSONObject(json);
            // Either a JSON null or a missing player entry marks a new game. In that case the
            // world and scene entries are not read at all.
            IsEmpty = data.IsNull || data.GetField("PlayerSaveModel") == null;
            if (IsEmpty)
            {
                return;
            }

            PlayerSaveModel = new PlayerSaveModel(data["PlayerSaveModel"]);
            GlobalWorldSaveModel = new GlobalWorldSaveModel(data["GlobalWorldSaveModel"]);
            AllScenesSaveModel = new AllScenesSaveModel(data["AllScenesSaveModel"]);
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            // The player part may be left out, but the two world models are serialized unchecked.
            // An empty model needs both set before it is saved.
            if (PlayerSaveModel != null)
            {
                json.AddField("PlayerSaveModel", PlayerSaveModel.GetSerializedJson());
            }

            json.AddField("GlobalWorldSaveModel", GlobalWorldSaveModel.GetSerializedJson());
            json.AddField("AllScenesSaveModel", AllScenesSaveModel.GetSerializedJson());
            return json;
        }
    }
}
