/*
 * Runs the terminal camera shot. The camera turns on with a 1 s fade-in and its animation plays,
 * and the skip button appears at 3 s. A 2 s fade-out begins at 27 s, and at 30 s the camera turns
 * off, skip is disabled and "PlayerCameraOutsideTerminalEvent" is started. Unlike the aircraft
 * events, it does not set CurrentMainEvent or raise OnEventFinished.
 */
using System.Collections;
using Controllers.ScriptedScenesControllers.CameraControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class PlayerCameraInsideTerminalEvent : ScriptedSceneEvent
    {
        /// <summary>
        /// Null until StartEvent runs, so SkipEvent does nothing before the event starts.
        /// </summary>
        private Coroutine _eventCoroutine;
        
        public override void StartEvent()
        {
            _eventCoroutine = StartCoroutine(EventCoroutine());
        }
        
        private IEnumerator EventCoroutine()
        {
            ScriptedCameraController scriptedCamera = GetComponentInChildren<ScriptedCameraController>();
            scriptedCamera.TurnOn();
            scriptedCamera.FadeIn(1f);
            GetComponent<Animation>().Play("AirportIntroInsidePlayerCameraAnimation");
            
            yield return new WaitForSeconds(3f);
            _scritedEventsController.SkipWidget.EnableSkipButton();
            yield return new WaitForSeconds(24f);
            scriptedCamera.FadeOut(2f);
            yield return new WaitForSeconds(3f);
            scriptedCamera.TurnOff();
            _scritedEventsController.SkipWidget.DisableSkipButton();
            _scritedEventsController.StartEventById("PlayerCameraOutsideTerminalEvent");
        }

        /// <summary>
        /// Hands off to the same next event as the normal ending, but turns the camera off at once
        /// instead of after the fade.
        /// </summary>
        public override void SkipEvent()
        {
            if (_eventCoroutine != null)
            {
                StopCoroutine(_eventCoroutine);
                ScriptedCameraController scriptedCamera = GetComponentInChildren<ScriptedCameraController>();
                scriptedCamera.TurnOff();
                _scritedEventsController.SkipWidget.DisableSkipButton();
                _scritedEventsController.StartEventById("PlayerCameraOutsideTerminalEvent");
            }
        }
    }
}
