using Controllers.Characters.LifeForm.Pet;
using Models.FactoryManager;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// The pet's panel, shown as the "PetPanel" custom panel with the pet as "pet_data": its hunger
    /// and energy, its feeder, buttons that make it follow the player or roam near its doghouse,
    /// and one that fills the feeder with the player's dog food.
    /// </summary>
    public class PetPanel : UiBasePanelView
    {
        private const string FeedItemName = "dog_food";

        [SerializeField]
        private UILabel _hungerLabel;
        [SerializeField]
        private UILabel _energyLabel;
        [SerializeField]
        private ItemHolderSlotViewController _feederSlotView;
        [SerializeField]
        private GameObject _followButton;
        [SerializeField]
        private GameObject _walkAroundButton;
        [SerializeField]
        private GameObject _feedButton;

        private DogPet _pet;

        protected override void OnInitialize()
        {
            _pet = (DogPet)ShowParams["pet_data"];
            _feederSlotView.Initialize();
            _feederSlotView.SetItemHolderSlot(_pet.FeederHolderSlot);
            UIEventListener.Get(_followButton).onClick += go => _pet.ChangeState(DogPet.PetState.FollowByPlayer);
            UIEventListener.Get(_walkAroundButton).onClick += go => _pet.ChangeState(DogPet.PetState.WalkAround);
            UIEventListener.Get(_feedButton).onClick += FeedButtonPressed;
            Refresh();
        }

        public void Refresh()
        {
            _hungerLabel.text = Mathf.RoundToInt(_pet.Hunger).ToString();
            _energyLabel.text = Mathf.RoundToInt(_pet.Energy).ToString();
            _feederSlotView.UpdateView();
        }

        /// <summary>
        /// Moves as much dog food as the feeder's slot holds; a feeder holding something else is
        /// left alone.
        /// </summary>
        private void FeedButtonPressed(GameObject go)
        {
            var feeder = _pet.FeederHolderSlot;
            int inFeeder = feeder.HasItemAmount(FeedItemName);
            if (feeder.PlacedItem != Controllers.World.Base.ItemHolder.ItemHolderNull && inFeeder == 0)
            {
                return;
            }

            var playerInventory = GameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory;
            int space = ItemBasePool.GetItem(FeedItemName).BaseProperties.MaxInSlot - inFeeder;
            int moved = Mathf.Min(space, playerInventory.GetAmountResourceByName(FeedItemName));
            if (moved > 0 && playerInventory.RemoveAmountResourceByName(FeedItemName, moved))
            {
                feeder.PlaceItem(ItemHolderFactory.GetItem(FeedItemName, inFeeder + moved), true);
            }

            Refresh();
        }
    }
}
