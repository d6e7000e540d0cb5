using Tools.WorkWithFiles;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The view data of a custom panel in the player's inventory interaction panel, one entry of
    /// Data/custom_panel_views.json by its key. The entries are shared, so a caller that sets
    /// LocalizedTitle changes it for every later user of the same key.
    /// </summary>
    public class PlayerCustomPanelDataModel
    {
        public string LocalizedTitle { get; set; }

        public PlayerCustomPanelDataModel(JSONObject json)
        {
            LocalizedTitle = Localization.Get(json.GetStringField("title"));
        }
    }
}
