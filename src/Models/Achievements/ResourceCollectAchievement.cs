/*
 * Counts mined amounts of the resource named in the template's Value. While the achievement is
 * locked, it listens to resource mining messages on the event bus and adds each matching message's
 * Amount.
 */
using Controllers.MainManagers.EventBus;
using Tools.WorkWithFiles;
using Controllers.MainManagers.EventBus.Messages;

namespace Models.Achievements
{
    public class ResourceCollectAchievement : BaseAchievement, ISubscriber
    {
        public ResourceCollectAchievement(AchievementTemplate achievement, AchievementsController achievementsController, JSONObject json = null) : base(achievement, achievementsController,json)
        {
            // Achievements already unlocked in the save never subscribe.
            if (!Unlocked)
            {
                EventBus.Instance.Subscribe(Topic.OnResourceMining, this);
            }
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            var message = baseMessage as ResourceMiningMessage;
            if (baseMessage != null)
            {
                if (message.ItemResource.Names.Contains(AchievementTemplate.Value))
                {
                    Increment(message.Amount);
                }
            }
        }

        protected override void OnUnlock()
        {
            // After unlocking, mining messages no longer reach this achievement.
            EventBus.Instance.Unsubscribe(Topic.OnResourceMining,this);
        }
    }
}
