using System.Collections.Generic;
using Controllers.World;
using Models.FactoryManager;
using Models.MarketItems;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Market
{
    /// <summary>
    /// The market's panel, shown as the "MarketPanel" custom panel: a list of the goods the player
    /// can buy and a list of those the player can sell, one entry a good, named after its item and
    /// made from the item template. Tapping an entry asks the market for that trade.
    /// </summary>
    public class MarketPanel : UiBasePanelView
    {
        private const string IconName = "Icon";
        private const string NameLabelName = "Name";
        private const string PriceLabelName = "Price";

        [SerializeField]
        private GameObject _itemTemplate;
        [SerializeField]
        private Transform _buyList;
        [SerializeField]
        private Transform _sellList;

        private readonly Dictionary<MarketItem, UILabel> _priceLabels = new Dictionary<MarketItem, UILabel>();
        private MarketController _market;

        protected override void OnInitialize()
        {
            _itemTemplate.SetActive(false);
        }

        /// <summary>
        /// Makes an entry for each good: those going to the player in the buy list, the others in the
        /// sell list.
        /// </summary>
        public void SetMarketItems(MarketController market, Dictionary<string, MarketItem> marketItems)
        {
            _market = market;
            foreach (var marketItem in marketItems.Values)
            {
                var list = marketItem.Type == MarketItemType.ToPlayer ? _buyList : _sellList;
                var entry = Instantiate(_itemTemplate, list);
                entry.name = marketItem.Name;
                entry.SetActive(true);

                var item = ItemBasePool.GetItem(marketItem.ItemTemplate.Name);
                GameHelper.SetSprite(entry.transform.Find(IconName).GetComponent<UISprite>(), item.BaseProperties.Icon);
                entry.transform.Find(NameLabelName).GetComponent<UILabel>().text =
                    Localization.Get(item.BaseProperties.LocalizedName) + " x" + marketItem.ItemTemplate.CountInStack;
                _priceLabels.Add(marketItem, entry.transform.Find(PriceLabelName).GetComponent<UILabel>());

                var clickedItem = marketItem;
                UIEventListener.Get(entry).onClick += go => _market.OnItemClicked(clickedItem);
            }
        }

        /// <summary>
        /// Shows each good's price now, as a trade changes the prices.
        /// </summary>
        public void Refresh()
        {
            foreach (var priceLabel in _priceLabels)
            {
                priceLabel.Value.text = priceLabel.Key.GetPrice().ToString();
            }
        }
    }
}
