using System;
using UnityEngine;

namespace Controllers.ScriptedScenesControllers
{
    /// <summary>
    /// One event of a scripted scene (the intro): the scripted-events controller starts it by its
    /// id, and the skip button skips the controller's current main event. An event says when it
    /// has finished through OnEventFinished.
    /// </summary>
    public abstract class ScriptedSceneEvent : MonoBehaviour
    {
        /// <summary>
        /// The id the controller starts this event by.
        /// </summary>
        public string EventId;

        public Action OnEventFinished;

        protected ScriptedEventsController _scritedEventsController;

        public void Initialize(ScriptedEventsController scriptedEventsController)
        {
            _scritedEventsController = scriptedEventsController;
        }

        public abstract void StartEvent();

        /// <summary>
        /// Ends the event before its time; an event that cannot be skipped ignores it.
        /// </summary>
        public virtual void SkipEvent()
        {
        }
    }
}
