/*
 * Shows the player's level and the progress toward the next one. Initialize reads both values from
 * the skills controller, then subscribes to the experience and level topics on the event bus.
 * ReceiveMessage routes each topic to the fill sprite or the label, and OnDestroy unsubscribes
 * from both.
 */
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiPlayerLevelView : MonoBehaviour, ISubscriber
    {
        public UILabel CurrentLevelLabel;
        public UISprite LevelStateSprite;

        public void Initialize()
        {
            var playerSkills = Controllers.GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController.PlayerSkillsController;
            UpdateCurrentLevel(playerSkills.PlayerLevel);
            UpdateNextLevelProgress(playerSkills.GetNextLevelProgress());

            EventBus.Instance.Subscribe(Topic.PlayerExperienceUpdate, this);
            EventBus.Instance.Subscribe(Topic.PlayerLevelUpdate, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerExperienceUpdate)
            {
                // Unchecked cast: a message under this topic must be a
                // PlayerExperienceUpdateMessage, or an InvalidCastException is thrown. The level
                // branch below works the same way.
                UpdateNextLevelProgress(((PlayerExperienceUpdateMessage)baseMessage).NextLevelProgress);
            }
            else if (baseMessage.MessageType == Topic.PlayerLevelUpdate)
            {
                UpdateCurrentLevel(((PlayerLevelUpdateMessage)baseMessage).CurrentLevel);
            }
        }

        private void UpdateCurrentLevel(int level)
        {
            // The level number is appended to a fixed text prefix.
            CurrentLevelLabel.text = "等级. "+ level;
        }

        private void UpdateNextLevelProgress(float progress)
        {
            // Progress is used directly as the fill amount, so 0.25 fills a quarter of the sprite.
            LevelStateSprite.fillAmount = progress;
        }

        private void OnDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerExperienceUpdate, this);
            EventBus.Instance.Unsubscribe(Topic.PlayerLevelUpdate, this);
        }
    }
}
