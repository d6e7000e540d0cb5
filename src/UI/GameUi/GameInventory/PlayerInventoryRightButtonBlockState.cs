namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// Which buttons the inventory panel shows beside the player's inventory.
    /// </summary>
    public enum PlayerInventoryRightButtonBlockState
    {
        InventoryPanel
    }
}
