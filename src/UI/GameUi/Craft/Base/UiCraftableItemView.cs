using Controllers.Characters.PlayerControllers;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Craft.Base
{
    /// <summary>
    /// The craft panel's entry for one craftable item: its icon, its name and whether it is still
    /// locked. Tapping it selects the item for crafting.
    /// </summary>
    public class UiCraftableItemView : UiBaseWidget
    {
        [SerializeField]
        private UISprite _icon;
        [SerializeField]
        private UILabel _nameLabel;
        [SerializeField]
        private GameObject _lockedMarker;

        public CraftableItem Item { get; private set; }

        protected override void OnInitialize()
        {
            UIEventListener.Get(gameObject).onClick += go => Select();
        }

        public void SetItem(CraftableItem item)
        {
            Item = item;
            GameHelper.SetSprite(_icon, Item.Item.BaseProperties.Icon);
            _nameLabel.text = Localization.Get(Item.Item.BaseProperties.LocalizedName);
            UpdateView();
        }

        public void UpdateView()
        {
            _lockedMarker.SetActive(!Item.Unlocked);
        }

        public void Select()
        {
            GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.CraftController.SetCraftableItem(Item);
        }
    }
}
