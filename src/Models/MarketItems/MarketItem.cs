using UnityEngine;

namespace Models.MarketItems
{
    /// <summary>
    /// A good of the market with its price coefficient, from 0 to 1: at 0.5 it costs the price in
    /// the data, at 0 half of it and at 1 half as much again. Each trade moves the coefficient a
    /// step: up when the player buys, down when the player sells.
    /// </summary>
    public class MarketItem
    {
        private const float PriceCoefficientStep = 0.1f;

        public float PriceCoefficient { get; set; }
        public MarketItemType Type { get; private set; }
        public string Name { get; private set; }
        public MarketItemTemplate ItemTemplate { get; private set; }

        /// <summary>
        /// The data is the good's entry in the market's data ("count_in_stack", "price").
        /// </summary>
        public MarketItem(object data, MarketItemType type, string name, float priceCoefficient)
        {
            ItemTemplate = new MarketItemTemplate(name, (JSONObject)data);
            Type = type;
            Name = name;
            PriceCoefficient = priceCoefficient;
        }

        /// <summary>
        /// The tickets for one trade of CountInStack items; never less than one.
        /// </summary>
        public int GetPrice()
        {
            return Mathf.Max(1, Mathf.RoundToInt(ItemTemplate.Price * (0.5f + PriceCoefficient)));
        }

        public void UpdatePriceCoefficient(bool isSellingToPlayer)
        {
            float step = isSellingToPlayer ? PriceCoefficientStep : -PriceCoefficientStep;
            PriceCoefficient = Mathf.Clamp01(PriceCoefficient + step);
        }
    }
}
