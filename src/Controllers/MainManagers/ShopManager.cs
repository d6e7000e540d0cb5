using System.Collections.Generic;
using Controllers.GameVars;
using InAppBilling;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.MainManagers
{
    /// <summary>
    /// The game's money and the in-game shop: the money packs of Data/shop.json (product id and the
    /// money it gives), bought from the app store. A pack's money is added only for a paid purchase
    /// whose signature passes the purchase check with the store's public key.
    /// </summary>
    public class ShopManager : MonoBehaviour
    {
        private string _storePublicKey;

        public GameMoney GameMoney { get; private set; }

        public Dictionary<string, int> MoneyPacks { get; private set; }

        public void Initialize()
        {
            GameMoney = new GameMoney();
            var shop = new JSONObject(Resources.Load<TextAsset>("Data/shop").text);
            _storePublicKey = shop.GetStringField("store_public_key");
            MoneyPacks = new Dictionary<string, int>();
            var packs = shop["money_packs"];
            for (int index = 0; index < packs.keys.Count; index++)
            {
                MoneyPacks.Add(packs.keys[index], (int)packs.list[index].n);
            }
        }

        public void BuyMoneyPack(string productId)
        {
            InAppStore.Purchase(productId, answer =>
            {
                if (answer.Paid && GooglePlayPurchaseGuard.Verify(answer.PurchaseJson, answer.Signature, _storePublicKey))
                {
                    GameMoney.AddMoney(MoneyPacks[productId]);
                }
                else
                {
                    Debug.Log("Purchase of " + productId + " refused");
                }
            });
        }
    }
}
