/*
 * Level number label. Initialization shows the current player level and subscribes to level
 * updates on the event bus. ReceiveMessage applies each update, and OnDestroy unsubscribes.
 */
using Controllers.GameVars;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.Map;
using Controllers.World;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiXpLevelWidget : UiBaseWidget, ISubscriber
    {
        [SerializeField]
        private UILabel _levelLabel;

        protected override void OnInitialize()
        {
           UpdateLevelValue(GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.PlayerSkillsController.PlayerLevel);
           EventBus.Instance.Subscribe(Topic.PlayerLevelUpdate, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerLevelUpdate) {
                // Cast with "as": a message of another type under this topic is ignored instead of
                // throwing.
                var msg = baseMessage as PlayerLevelUpdateMessage;
                if (msg != null)
                    UpdateLevelValue(msg.CurrentLevel);
            }
        }

        private void UpdateLevelValue(int level)
        {
            _levelLabel.text = level.ToString();
        }

        private void OnDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerLevelUpdate, this);
        }
    }
}
