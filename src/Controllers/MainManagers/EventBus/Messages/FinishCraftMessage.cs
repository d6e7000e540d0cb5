/*
 * CraftFinished message carrying the crafted item and an amount that defaults to one.
 */
using Models.Items;

namespace Controllers.MainManagers.EventBus.Messages
{
  public class FinishCraftMessage : BaseEventBusMessage {
    public ItemBase Item;
    public int Amount;

    public FinishCraftMessage(ItemBase item, int amount = 1) {
      MessageType = Topic.CraftFinished;
      Item = item;
      Amount = amount;
    }
  }
}
