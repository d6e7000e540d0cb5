/*
 * Plays the "TestTakeOff" animation and scripts the plane's systems on a timeline. The chassis
 * drops at once, lights and engines start at 1 s, RPM is set by power 0.8 at 3 s, and the chassis
 * is raised at 20 s.
 */
using System.Collections;
using Controllers.World.Airplanes;
using UnityEngine;

namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class BackgroundJetPlaneTakeoffSceneEvent : ScriptedSceneEvent
    {
        public override void StartEvent()
        {
            // Fetched on start, so a JetAirplaneController must be on this object before
            // StartEvent is called.
            _airplaneController = GetComponent<JetAirplaneController>();
            StartCoroutine(TestPlane());
        }

        private JetAirplaneController _airplaneController;

        private IEnumerator TestPlane()
        {
            GetComponent<Animation>().Play("TestTakeOff");
            _airplaneController.ChassisInstantDown();
            yield return new WaitForSeconds(1);
            _airplaneController.LightController.TurnOnAllLights(true);
            _airplaneController.EnginesController.StartEngines();
            yield return new WaitForSeconds(2);
            _airplaneController.EnginesController.SetRpmByPower(0.8f, 4f);
            yield return new WaitForSeconds(17);
            _airplaneController.ChassisUp();
        }
    }
}
