using Tools.WorkWithFiles;

namespace Models.MarketItems
{
    /// <summary>
    /// A good as the market's data gives it: the item, how many of it go in one trade and the
    /// price of that many at the middle coefficient.
    /// </summary>
    public class MarketItemTemplate
    {
        public string Name { get; private set; }
        public int CountInStack { get; private set; }
        public int Price { get; private set; }

        public MarketItemTemplate(string name, JSONObject json)
        {
            Name = name;
            CountInStack = json.GetIntField("count_in_stack");
            Price = json.GetIntField("price");
        }
    }
}
