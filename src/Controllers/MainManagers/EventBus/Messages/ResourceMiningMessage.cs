/*
 * OnResourceMining message carrying the mined item and an amount that defaults to one; both
 * properties stay publicly settable.
 */
using Models.Items;

namespace Controllers.MainManagers.EventBus.Messages
{
  public class ResourceMiningMessage : BaseEventBusMessage
  {
    public ItemBase ItemResource { get; set; }
    public int Amount { get; set; }

    public ResourceMiningMessage(ItemBase itemResource, int amount = 1)
    {
      MessageType = Topic.OnResourceMining;
      ItemResource = itemResource;
      Amount = amount;
    }
  }
}
