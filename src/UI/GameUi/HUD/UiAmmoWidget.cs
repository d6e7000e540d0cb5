using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    /// <summary>
    /// The ammunition of the weapon in hand, shown with the weapon controls: the rounds of its ammo
    /// in the player's inventory, as each shot takes one from there. Empty for a weapon without ammo.
    /// </summary>
    public class UiAmmoWidget : UiBaseWidget
    {
        public UILabel AmmoLabel;

        protected override void OnUpdate(float timeDelta)
        {
            var player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            string ammo = player.PlayerEquipmentController.CurrentItem.Item.Weapon.FireWeaponsProperties.Ammo;
            AmmoLabel.text = string.IsNullOrEmpty(ammo)
                ? string.Empty
                : player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(ammo).ToString();
        }
    }
}
