using Tools.WorkWithFiles;

namespace Models.Achievements
{
    /// <summary>
    /// An achievement definition read from data. It holds platform IDs and the target count.
    /// </summary>
    public class AchievementTemplate
    {

        public AchievementTemplate(JSONObject json)
        {
            Type = json.GetStringField("type");
            Value = json.GetStringField("value");
            GoogleID = json.GetStringField("google_id");
            AppleID = json.GetStringField("apple_id");
            // This is the count compared against CurrentValue for unlocking.
            FinishValue = json.GetIntField("finish_value");
        }

        //Тип ачивки, время в игре, собранный ресурс, убитое количество животных.
        public string Type { get; set; }

        // Название ресурса, конечная временая точка, название животного
        public string Value { get; set; }
        public string GoogleID { get; set; }
        public string AppleID { get; set; }

        // Конечный счетчик
        public int FinishValue { get; set; }
    }
}
