namespace Models.GameSettings
{
    /// <summary>
    /// One set of the game's settings.
    /// </summary>
    public class SettingsPreset
    {
        public GraphicsSettings GraphicsSettings { get; private set; }

        public SettingsPreset(JSONObject json)
        {
            GraphicsSettings = new GraphicsSettings(json["graphics"]);
        }
    }
}
