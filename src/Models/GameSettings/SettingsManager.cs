using Tools.WorkWithFiles;

namespace Models.GameSettings
{
    /// <summary>
    /// The game's settings file: the preset in use and the testing switches.
    /// </summary>
    public class SettingsManager
    {
        public SettingsPreset CurrentPreset { get; private set; }

        public bool LoadFromTestSave { get; private set; }

        public SettingsManager(string settingsJson)
        {
            var json = new JSONObject(settingsJson);
            CurrentPreset = new SettingsPreset(json["current_preset"]);
            LoadFromTestSave = json["testing"].GetBoolField("load_from_test_save");
        }
    }
}
