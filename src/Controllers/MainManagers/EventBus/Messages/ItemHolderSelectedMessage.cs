/*
 * ItemHolderSelected message carrying a reference to the inventory slot view controller that was
 * passed in.
 */
using UI.GameUi.GameInventory;

namespace Controllers.MainManagers.EventBus.Messages
{
  public class ItemHolderSelectedMessage : BaseEventBusMessage {
    public ItemHolderSlotViewController SelectedItemHolder;
    
    public ItemHolderSelectedMessage(ItemHolderSlotViewController selectedItemHolder) {
      MessageType = Topic.ItemHolderSelected;
      SelectedItemHolder = selectedItemHolder;
    }
  }
}
