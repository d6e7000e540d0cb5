using Models.Base;
using Tools.WorkWithFiles;

namespace Models
{
    /// <summary>
    /// One item a dead creature may hold: Chance is a percentage (0 to 100), Amount the count
    /// range rolled with Random.Range, so Max is excluded.
    /// </summary>
    public class DeadRewardItem
    {
        public string ItemName { get; private set; }
        public float Chance { get; private set; }
        public Range Amount { get; private set; }

        public DeadRewardItem(JSONObject json)
        {
            ItemName = json.GetStringField("item");
            Chance = json.GetFloatField("chance");
            var amount = json["amount"];
            Amount = new Range { Min = (int)amount.list[0].n, Max = (int)amount.list[1].n };
        }
    }
}
