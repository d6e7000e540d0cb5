using UnityEngine;
using UnityEngine.SceneManagement;

namespace Controllers.ScriptedScenesControllers
{
    /// <summary>
    /// Runs a scripted scene's events: it starts the scene's first main event with the scene and the
    /// others by their id, and its skip widget's button skips the current main event (the scene sets
    /// the first one, each main event sets itself when it starts). When the scene's last event has
    /// finished, the scene named next is loaded.
    /// </summary>
    public class ScriptedEventsController : MonoBehaviour
    {
        public ScriptedEventSkipWidget SkipWidget;

        public ScriptedSceneEvent CurrentMainEvent;

        public ScriptedSceneEvent LastEvent;

        public string NextSceneName;

        private void Awake()
        {
            SkipWidget.Initialize(this);
            LastEvent.OnEventFinished += () => SceneManager.LoadScene(NextSceneName);
        }

        private void Start()
        {
            StartEventById(CurrentMainEvent.EventId);
        }

        /// <summary>
        /// Starts the active event of the scene with the given id; with none a warning is logged.
        /// </summary>
        public void StartEventById(string eventId)
        {
            foreach (var sceneEvent in FindObjectsOfType<ScriptedSceneEvent>())
            {
                if (sceneEvent.EventId == eventId)
                {
                    sceneEvent.Initialize(this);
                    sceneEvent.StartEvent();
                    return;
                }
            }

            Debug.LogWarning("No scripted scene event with id " + eventId);
        }

        public void SkipCurrentMainEvent()
        {
            if (CurrentMainEvent != null)
            {
                CurrentMainEvent.SkipEvent();
            }
        }
    }
}
