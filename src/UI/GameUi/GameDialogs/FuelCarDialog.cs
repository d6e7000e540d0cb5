using Controllers.InventoryData;
using Controllers.World.Technics;
using Models.FactoryManager;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    /// <summary>
    /// The car's fuel dialog. It needs the car's SceneCarViewController under "carViewController" in
    /// the show parameters. The fill button moves gasoline cells from the player's inventory into the
    /// tank, as many as fit; the close button closes the dialog.
    /// </summary>
    public class FuelCarDialog : UiBasePanelView
    {
        private const string GASOLINE_ITEM_NAME = "gasoline_cell";

        public GameObject FillButton;
        public GameObject CloseButton;

        private SceneCarViewController _carViewController;

        protected override void OnInitialize()
        {
            _carViewController = ShowParams["carViewController"] as SceneCarViewController;
            UIEventListener.Get(FillButton).onClick += OnFillClicked;
            UIEventListener.Get(CloseButton).onClick += OnCloseClicked;
        }

        /// <summary>
        /// The tank takes whole cells up to one gasoline cell's MaxInSlot; a partly burnt cell
        /// still counts as a whole one here.
        /// </summary>
        public void FillTank()
        {
            PlayerInventory inventory = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory;
            int tankSpace = ItemBasePool.GetItem(GASOLINE_ITEM_NAME).BaseProperties.MaxInSlot -
                            Mathf.CeilToInt(_carViewController.GetApproxGasLevel());
            int addCount = Mathf.Min(tankSpace, inventory.GetAmountResourceByName(GASOLINE_ITEM_NAME));
            if (addCount <= 0)
            {
                return;
            }

            inventory.RemoveAmountResourceByName(GASOLINE_ITEM_NAME, addCount);
            _carViewController.AddFuel(addCount);
        }

        private void OnFillClicked(GameObject button)
        {
            FillTank();
            Close();
        }

        private void OnCloseClicked(GameObject button)
        {
            Close();
        }

        private void Close()
        {
            Hide();
            Destroy(gameObject);
        }
    }
}
