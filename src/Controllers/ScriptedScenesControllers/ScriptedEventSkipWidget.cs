using UnityEngine;

namespace Controllers.ScriptedScenesControllers
{
    /// <summary>
    /// The skip button of a scripted scene: hidden until an event enables it; a tap skips the
    /// controller's current main event.
    /// </summary>
    public class ScriptedEventSkipWidget : MonoBehaviour
    {
        public GameObject SkipButton;

        private ScriptedEventsController _scriptedEventsController;

        public void Initialize(ScriptedEventsController scriptedEventsController)
        {
            _scriptedEventsController = scriptedEventsController;
            UIEventListener.Get(SkipButton).onClick += OnSkipClicked;
            DisableSkipButton();
        }

        public void EnableSkipButton()
        {
            SkipButton.SetActive(true);
        }

        public void DisableSkipButton()
        {
            SkipButton.SetActive(false);
        }

        private void OnSkipClicked(GameObject button)
        {
            _scriptedEventsController.SkipCurrentMainEvent();
        }
    }
}
