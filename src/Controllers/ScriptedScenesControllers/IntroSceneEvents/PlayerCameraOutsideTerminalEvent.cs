using System.Collections;
using Controllers.ScriptedScenesControllers.CameraControllers;
using UnityEngine;

namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    /// <summary>
    /// The intro's look at the terminal from outside, after the one from inside: the event's camera
    /// fades in, holds, fades out, and the aircraft event follows; a skip goes to it at once.
    /// </summary>
    public class PlayerCameraOutsideTerminalEvent : ScriptedSceneEvent
    {
        private const string NextEventId = "PlayerCameraInsideAircraftEvent";

        private Coroutine _eventCoroutine;

        public override void StartEvent()
        {
            _scritedEventsController.CurrentMainEvent = this;
            _eventCoroutine = StartCoroutine(EventCoroutine());
        }

        private IEnumerator EventCoroutine()
        {
            ScriptedCameraController scriptedCamera = GetComponentInChildren<ScriptedCameraController>();
            scriptedCamera.TurnOn();
            scriptedCamera.FadeIn(1f);
            _scritedEventsController.SkipWidget.EnableSkipButton();
            yield return new WaitForSeconds(8f);
            scriptedCamera.FadeOut(2f);
            yield return new WaitForSeconds(3f);
            scriptedCamera.TurnOff();
            _scritedEventsController.SkipWidget.DisableSkipButton();
            _scritedEventsController.StartEventById(NextEventId);
        }

        public override void SkipEvent()
        {
            if (_eventCoroutine != null)
            {
                StopCoroutine(_eventCoroutine);
                GetComponentInChildren<ScriptedCameraController>().TurnOff();
                _scritedEventsController.SkipWidget.DisableSkipButton();
                _scritedEventsController.StartEventById(NextEventId);
            }
        }
    }
}
