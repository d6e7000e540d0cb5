/*
 * A pre-placed market that trades items for ticket items. Its catalogue comes from the "market"
 * entry of the pre-placed buildings reference: "buying_items" become "buy" entries the player can
 * sell to the market, and "selling_items" become "sell" entries the market sells to the player.
 * Use opens the MarketPanel with that catalogue and passes this controller in, so a clicked item
 * comes back through OnItemClicked. OnItemClicked checks space, tickets or resources, moves the
 * items and tickets, and then adjusts the price coefficients of both entries for that item name.
 * Only the coefficients are saved; the catalogue is rebuilt from the reference on load.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.GameReferences;
using Models;
using Models.FactoryManager;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.MarketItems;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Tools.WorkWithFiles;
using UI.GameUi.GameInventory;
using UI.GameUi.Market;
using UnityEngine;
using ModelsManager = Controllers.MainManagers.ModelsManager;

namespace Controllers.World
{
    [RequireComponent(typeof(PrePlacedBuilding))]
    public class MarketController : GameObjectIndependentComponent, IBaseInteractive
    {
        /// <summary>
        /// Keys are prefixed with "buy" or "sell", so one item name can appear in both lists
        /// without a key clash.
        /// </summary>
        private Dictionary<string, MarketItem> _marketItems;
        /// <summary>
        /// The panel from the last Use, refreshed after each trade; it stays null until Use runs.
        /// </summary>
        private MarketPanel _panel;
        private PlayerViewController _player;
        /// <summary>
        /// The "ticket" item serves as the currency for every trade.
        /// </summary>
        private ItemBase _ticketItem;

        /// <summary>
        /// Saves one price coefficient per catalogue key.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            MarketSaveModelComponent component = new MarketSaveModelComponent();
            component.SavedPriceCoefficients = new Dictionary<string, float>();

            foreach (KeyValuePair<string, MarketItem> keyValuePair in _marketItems)
            {
                component.SavedPriceCoefficients.Add(keyValuePair.Key, keyValuePair.Value.PriceCoefficient);
            }


            return component;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel component = saveModel.GetComponentByType(MarketSaveModelComponent.StringName);
            MarketSaveModelComponent marketSaveModelComponent = component as MarketSaveModelComponent;
            if (marketSaveModelComponent != null)
            {
                // Order matters: OnObjectCreated makes an empty dictionary, SetTemplate fills it
                // with the reference values, and only then can the saved coefficients overwrite
                // them.
                OnObjectCreated();
                SetTemplate();
                foreach (KeyValuePair<string, float> keyValuePair in marketSaveModelComponent.SavedPriceCoefficients)
                {
                    // Saved keys that are no longer in the reference are ignored.
                    if (_marketItems.ContainsKey(keyValuePair.Key))
                    {
                        _marketItems[keyValuePair.Key].PriceCoefficient = keyValuePair.Value;
                    }
                }
            }
        }

        public override void Initialize(TemplateBase template)
        {
            OnObjectCreated();
            SetTemplate();
        }

        private void OnObjectCreated()
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            _ticketItem = ItemBasePool.GetItem("ticket");
            _marketItems = new Dictionary<string, MarketItem>();
        }

        private void SetTemplate()
        {
            // Parses the whole reference text on each call and takes only its "market" entry.
            JSONObject template = new JSONObject(GameManager.Instance.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.PrePlacedBuildings))["market"];
            var sellsItems = MyJsonHelper.ConvertToDictStringObject(template["buying_items"]);
            foreach (var sellsItem in sellsItems)
            {
                // Dictionary.Add throws on an existing key, so SetTemplate needs the fresh
                // dictionary made by OnObjectCreated before it runs.
                _marketItems.Add("buy" + sellsItem.Key, new MarketItem(sellsItem.Value, MarketItemType.FromPlayer, sellsItem.Key, 0.5f));
            }

            var buysItems = MyJsonHelper.ConvertToDictStringObject(template["selling_items"]);
            foreach (var buysItem in buysItems)
            {
                _marketItems.Add("sell" + buysItem.Key, new MarketItem(buysItem.Value, MarketItemType.ToPlayer, buysItem.Key, 0.5f));
            }
        }

        /// <summary>
        /// The pvc argument is not used; the player cached in OnObjectCreated supplies the panel.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            PlayerInventoryInteractionPanel interactionPanel = _player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            _panel = interactionPanel.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "MarketPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["market_panel"]}
            }) as MarketPanel;

            _panel.SetMarketItems(this, _marketItems);
            _panel.Refresh();
            return true;
        }

        public void OnItemClicked(MarketItem item)
        {
            // ToPlayer means the player is buying from the market.
            bool isSellingToPlayer = item.Type == MarketItemType.ToPlayer;
            if (isSellingToPlayer)
            {
                // Space is checked before payment, so tickets are not taken for a stack that would
                // not fit.
                if (!_player.GlobalPlayer.InventoryController.PlayerInventory.IsEnoughPlaceForItem(item.ItemTemplate.Name, item.ItemTemplate.CountInStack))
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_place"));
                    return;
                }
                // PayPrice removes tickets only when there are enough: a price of 5 with 3 tickets
                // returns false and removes nothing.
                if (PayPrice(item.GetPrice()))
                {
                    _player.GlobalPlayer.InventoryController.PlayerInventory.AddItem(item.ItemTemplate.Name, item.ItemTemplate.CountInStack);
                }
                else
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_tickets"));
                    return;
                }
            }
            else
            {
                // Selling moves exactly one stack amount: with CountInStack 10 and 12 held, 10 are
                // removed and the price is paid in tickets.
                if (_player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(item.ItemTemplate.Name) >= item.ItemTemplate.CountInStack)
                {
                    _player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResourceByName(item.ItemTemplate.Name, item.ItemTemplate.CountInStack);
                    // Tickets that do not fit in the inventory go through
                    // AddItemPackOrDropToTheGround instead of being lost.
                    AddTicket(item.GetPrice());
                }
                else
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_resource"));
                    return;
                }
            }

            // Reached only after a successful trade, since every failure returns early. The buy
            // and sell entries of the same name both get the same direction flag, so both prices
            // move after either kind of trade; a prefix with no matching key is skipped.
            if (_marketItems.ContainsKey("buy" + item.Name))
            {
                _marketItems[("buy" + item.Name)].UpdatePriceCoefficient(isSellingToPlayer);
            }

            if (_marketItems.ContainsKey("sell" + item.Name))
            {
                _marketItems[("sell" + item.Name)].UpdatePriceCoefficient(isSellingToPlayer);
            }

            // The panel is null if Use has never been called on this market.
            if (_panel != null)
            {
                _panel.Refresh();
            }
        }

        private bool PayPrice(int count)
        {
            if (_player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResource(_ticketItem) >= count)
            {
                _player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResource(_ticketItem, count);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Credits tickets with the same add-or-drop call used when selling.
        /// </summary>
        private void AddTicket(int count)
        {
            _player.GlobalPlayer.InventoryController.PlayerInventory.AddItemPackOrDropToTheGround(_ticketItem, count, true);
        }
    }
}
