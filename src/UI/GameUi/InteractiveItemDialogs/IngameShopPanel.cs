using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.InteractiveItemDialogs
{
    /// <summary>
    /// The in-game shop, opened from the HUD's money view: an entry for each money pack, named after
    /// its product and showing the money it gives. Tapping an entry buys the pack from the store;
    /// the close button closes the shop.
    /// </summary>
    public class IngameShopPanel : UiBasePanelView
    {
        private const string MoneyLabelName = "Money";

        [SerializeField]
        private GameObject _packTemplate;
        [SerializeField]
        private Transform _packList;
        [SerializeField]
        private GameObject _closeButton;

        protected override void OnInitialize()
        {
            _packTemplate.SetActive(false);
            var shopManager = GameManager.DataManager.ShopManager;
            foreach (var pack in shopManager.MoneyPacks)
            {
                var entry = Instantiate(_packTemplate, _packList);
                entry.name = pack.Key;
                entry.SetActive(true);
                entry.transform.Find(MoneyLabelName).GetComponent<UILabel>().text = pack.Value.ToString();

                string productId = pack.Key;
                UIEventListener.Get(entry).onClick += go => shopManager.BuyMoneyPack(productId);
            }

            UIEventListener.Get(_closeButton).onClick += OnCloseClicked;
        }

        private void OnCloseClicked(GameObject button)
        {
            Hide();
            Destroy(gameObject);
        }
    }
}
