using Tools.WorkWithFiles;

namespace Models
{
    /// <summary>
    /// A storage's settings from data: its number of slots and the key of the panel layout that
    /// shows it.
    /// </summary>
    public class StorageObjectTemplate : TemplateBase
    {
        public int SlotsCount { get; private set; }

        public string CustomViewData { get; private set; }

        public StorageObjectTemplate(JSONObject json)
        {
            SlotsCount = json.GetIntField("slots_count");
            CustomViewData = json.GetStringField("custom_view_data");
        }
    }
}
