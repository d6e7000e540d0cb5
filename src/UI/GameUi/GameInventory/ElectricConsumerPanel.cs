/*
 * Takes the consumer from the show parameters, subscribes to its model-view link and fills the
 * label once; after that the label is rewritten only on a "consumer_state_changed" message, and
 * any other message type is ignored. OnDestroy ends the subscription.
 */
using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Electricity.Base;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// An electric consumer's panel, shown as the "ElectricConsumerPanel" custom panel with the
    /// consumer as "consumer": whether the consumer works.
    /// </summary>
    public class ElectricConsumerPanel : UiBasePanelView, IModelViewSubscriber
    {
        [SerializeField]
        private UILabel _workStateLabel;

        private ElectricConsumerComponent _consumer;

        protected override void OnInitialize()
        {
            _consumer = ShowParams["consumer"] as ElectricConsumerComponent;
            _consumer.ModelViewEventLink.Subscribe(this);
            Refresh();
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "consumer_state_changed")
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            // The work state's enum name is used as the localization key.
            _workStateLabel.text = Localization.Get(_consumer.WorkState.ToString());
        }

        private void OnDestroy()
        {
            // _consumer is still null if the panel is destroyed before OnInitialize ran, and then
            // there is nothing to unsubscribe.
            if (_consumer != null)
            {
                _consumer.ModelViewEventLink.Unsubscribe(this);
            }
        }
    }
}
