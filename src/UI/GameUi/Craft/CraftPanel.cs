/*
 * Builds one entry view from a hidden template for each item the player's craft controller
 * returns, and wires the panel's buttons straight to that controller. The panel redraws the
 * selected item and the craft state when it is shown, and whenever the controller raises either of
 * its two change events. The buttons only call the controller; they do not redraw the view
 * themselves. While a craft runs, each frame refreshes just its progress fill and skip price.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Models.CraftModels;
using Models.FactoryManager;
using UI.GameUi.Craft.Base;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.Craft
{
    /// <summary>
    /// The player's craft panel, opened by the craft button and closed by its close button: the
    /// craftable items, one entry each; the selected item's recipe, its craft state, the amount and
    /// the craft button, or the unlock button with its skill-point price while the item is locked;
    /// while a craft runs, its progress, cancel and skip with its money price. It shows what the
    /// player's craft controller holds and redraws on the controller's two events.
    /// </summary>
    public class CraftPanel : UiBasePlayerPanelView
    {
        [SerializeField]
        private GameObject _closeButton;
        /// <summary>
        /// A disabled entry that serves only as the source of copies; each copy is activated in
        /// OnInitialize.
        /// </summary>
        [SerializeField]
        private UiCraftableItemView _itemTemplate;
        [SerializeField]
        private Transform _itemsList;
        [SerializeField]
        private UILabel _itemNameLabel;
        [SerializeField]
        private UILabel _recipeLabel;
        [SerializeField]
        private UILabel _stateLabel;
        [SerializeField]
        private GameObject _settingsRoot;
        [SerializeField]
        private UILabel _amountLabel;
        [SerializeField]
        private GameObject _amountUpButton;
        [SerializeField]
        private GameObject _amountDownButton;
        [SerializeField]
        private GameObject _craftButton;
        [SerializeField]
        private GameObject _unlockButton;
        [SerializeField]
        private UILabel _unlockPriceLabel;
        [SerializeField]
        private GameObject _progressRoot;
        [SerializeField]
        private UISprite _progressSprite;
        [SerializeField]
        private GameObject _cancelButton;
        [SerializeField]
        private GameObject _skipButton;
        [SerializeField]
        private UILabel _skipPriceLabel;

        private readonly List<UiCraftableItemView> _itemViews = new List<UiCraftableItemView>();
        private PlayerCraftController _craftController;

        protected override void OnInitialize()
        {
            // Player and the craft controller are read once here and kept, so every handler below
            // works on the player present at initialisation.
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            _craftController = Player.GlobalPlayer.CraftController;
            UIEventListener.Get(_closeButton).onClick += CloseButtonPressed;
            UIEventListener.Get(_amountUpButton).onClick += go => _craftController.SetCraftableItemAmount(_craftController.GetCurrentCraftableItem().Amount + 1);
            // Lowers the amount by one but never below 1: from 3 it asks for 2, and from 1 it asks
            // for Max(1, 0) = 1 again.
            UIEventListener.Get(_amountDownButton).onClick += go => _craftController.SetCraftableItemAmount(Mathf.Max(1, _craftController.GetCurrentCraftableItem().Amount - 1));
            UIEventListener.Get(_craftButton).onClick += go => _craftController.StartNewCraft();
            UIEventListener.Get(_unlockButton).onClick += go => _craftController.UnlockItem();
            UIEventListener.Get(_cancelButton).onClick += go => _craftController.CancelCraft();
            UIEventListener.Get(_skipButton).onClick += go => _craftController.SkipCraft();

            // Hiding the template keeps the original out of the list. Instantiate copies that
            // inactive state, so each copy is switched on just after it is made.
            _itemTemplate.gameObject.SetActive(false);
            foreach (var craftableItem in _craftController.GetCraftableItems())
            {
                var itemView = Instantiate(_itemTemplate, _itemsList);
                itemView.name = craftableItem.Item.Names[0];
                itemView.gameObject.SetActive(true);
                // Initialize runs before SetItem, so the entry's own setup is done before it is
                // given an item to draw.
                itemView.Initialize();
                itemView.SetItem(craftableItem);
                _itemViews.Add(itemView);
            }

            // Both controller events lead to the same full redraw, and OnDestroy removes both
            // handlers.
            _craftController.OnSettingsStateChange += UpdateView;
            _craftController.OnControllerStateChange += UpdateView;
            // The panel starts hidden; hiding it through Disable leaves the screen mode alone.
            Disable();
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Redraws on each show, so the inventory counts in the recipe lines are read afresh.
            UpdateView();
        }

        protected override void OnUpdate(float timeDelta)
        {
            UpdateProgress();
        }

        private void UpdateProgress()
        {
            // CurrentCraft is read only while a craft runs; at other times nothing is written, and
            // UpdateView hides the progress block.
            if (_craftController.ControllerState == CraftControllerState.CraftInProgress)
            {
                _progressSprite.fillAmount = _craftController.CurrentCraft.GetTotalProgress();
                _skipPriceLabel.text = _craftController.CurrentCraft.GetSkipPrice().ToString();
            }
        }

        /// <summary>
        /// Draws the selected item and the craft state anew; the state is read again from the
        /// controller, as the inventory may have changed since it was last set.
        /// </summary>
        private void UpdateView()
        {
            var selectedItem = _craftController.GetCurrentCraftableItem();
            foreach (var itemView in _itemViews)
            {
                itemView.UpdateView();
            }

            _itemNameLabel.text = Localization.Get(selectedItem.Item.BaseProperties.LocalizedName);
            var inventory = Player.GlobalPlayer.InventoryController.PlayerInventory;
            string recipe = string.Empty;
            // Writes one line per recipe resource, showing the amount held over the amount the
            // whole batch needs. A resource needing 3 per item, with an amount of 2 and 5 held,
            // reads 5/6.
            foreach (var resource in selectedItem.Item.CraftProperties.Recipe)
            {
                recipe += Localization.Get(ItemBasePool.GetItem(resource.Key).BaseProperties.LocalizedName) + " "
                    + inventory.GetAmountResourceByName(resource.Key) + "/" + resource.Value * selectedItem.Amount + "\n";
            }

            _recipeLabel.text = recipe;
            _amountLabel.text = selectedItem.Amount.ToString();
            _unlockPriceLabel.text = selectedItem.SkillPointsToUnlock.ToString();

            // While a craft runs, the settings block is hidden, the state text is left empty and
            // the progress block shows; otherwise the reverse.
            bool inProgress = _craftController.ControllerState == CraftControllerState.CraftInProgress;
            _settingsRoot.SetActive(!inProgress);
            _progressRoot.SetActive(inProgress);
            // Exactly one of the craft and unlock buttons shows, chosen by the item's Unlocked
            // flag.
            _craftButton.SetActive(selectedItem.Unlocked);
            _unlockButton.SetActive(!selectedItem.Unlocked);
            _stateLabel.text = inProgress ? string.Empty : GetStateText(_craftController.GetCraftSettingsState());
            // Fills the progress at once, so a craft that has just started does not wait for the
            // next frame to show it.
            UpdateProgress();
        }

        /// <summary>
        /// Only the two blocking states have text; any other state leaves the label empty.
        /// </summary>
        private static string GetStateText(CraftSettingsState state)
        {
            switch (state)
            {
                case CraftSettingsState.NeedWorkbench:
                    return Localization.Get("ui-craft_need_workbench");
                case CraftSettingsState.NotEnoughResources:
                    return Localization.Get("ui-not_enough_resource");
                default:
                    return string.Empty;
            }
        }

        private void CloseButtonPressed(GameObject go)
        {
            Hide();
        }

        private void OnDestroy()
        {
            // The null check covers a panel destroyed before OnInitialize set the controller.
            if (_craftController != null)
            {
                _craftController.OnSettingsStateChange -= UpdateView;
                _craftController.OnControllerStateChange -= UpdateView;
            }
        }
    }
}
