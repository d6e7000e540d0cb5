/*
 * RatingUpdate message naming a rating and its difference; both properties stay publicly settable
 * after construction.
 */
namespace Controllers.MainManagers.EventBus.Messages
{
  public class RatingChangeMessage : BaseEventBusMessage
  {
    public string RatingName { get; set; }
    public int Difference { get; set; }

    public RatingChangeMessage(string ratingName, int difference)
    {
      MessageType = Topic.RatingUpdate;
      RatingName = ratingName;
      Difference = difference;
    }
  }
}
