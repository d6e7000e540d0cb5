/*
 * Turns on the day light, registers itself as the controller's current main event and runs a timed
 * camera sequence. Engine audio starts, the camera turns on with a 1 s fade-in, and the skip
 * button appears at 3 s. A brief flicker runs at 8.5 s, and a 0.5 s fade-out with full-screen text
 * begins at 10.7 s. At 16.7 s the skip button is disabled and OnEventFinished is raised. Skipping
 * ends at once by turning the camera off.
 */
using System.Collections;
using Controllers.ScriptedScenesControllers.CameraControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class PlayerCameraInsideAircraftDayEvent : ScriptedSceneEvent
    {
        public Light DayLight;
        public AudioSource BrokenEnginesAudio;

        /// <summary>
        /// Stays null until StartEvent runs, so SkipEvent does nothing before then.
        /// </summary>
        private Coroutine _eventCoroutine;
        
        public override void StartEvent()
        {
            DayLight.enabled = true;
            _scritedEventsController.CurrentMainEvent = this;
            _eventCoroutine = StartCoroutine(EventCoroutine());
        }
        
        private IEnumerator EventCoroutine()
        {
            ScriptedCameraController scriptedCamera = GetComponentInChildren<ScriptedCameraController>();
            BrokenEnginesAudio.Play();
            scriptedCamera.TurnOn();
            scriptedCamera.FadeIn(1f);
            GetComponent<Animation>().Play("AirportIntroDayFlightPlayerCameraInsideAircraftAnimation");
            yield return new WaitForSeconds(3f);
            _scritedEventsController.SkipWidget.EnableSkipButton();
            yield return new WaitForSeconds(5.5f);
            // A 0.2 s fade-out followed by a 0.1 s fade-in gives a short flicker.
            scriptedCamera.FadeOut(0.2f);
            yield return new WaitForSeconds(0.2f);
            scriptedCamera.FadeIn(0.1f);
            yield return new WaitForSeconds(2f);
            scriptedCamera.FadeOut(0.5f);
            // The text appears as the 0.5 s fade-out starts.
            FindObjectOfType<FullScreenTextController>().ShowText("OCEAN IS HOME",2,3,1);
            
            yield return new WaitForSeconds(6f);
            _scritedEventsController.SkipWidget.DisableSkipButton();
            
            OnEventFinished?.Invoke();
        }

        /// <summary>
        /// The camera is turned off immediately with no fade. DayLight and the engine audio are
        /// left as they are.
        /// </summary>
        public override void SkipEvent()
        {
            if (_eventCoroutine != null)
            {
                StopCoroutine(_eventCoroutine);
                ScriptedCameraController scriptedCamera = GetComponentInChildren<ScriptedCameraController>();
                scriptedCamera.TurnOff();
                _scritedEventsController.SkipWidget.DisableSkipButton();
                OnEventFinished?.Invoke();
            }
        }
    }
}
