using System.Collections;
using Controllers.World.Airplanes;
using UnityEngine;

namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    /// <summary>
    /// The take-off of the plane the player sits in: its lights come on and its engines start and
    /// reach full power; once it is up, the chassis goes up.
    /// </summary>
    public class StartTakeoffPlayerPlaneEvent : ScriptedSceneEvent
    {
        public override void StartEvent()
        {
            StartCoroutine(TakeoffCoroutine());
        }

        private IEnumerator TakeoffCoroutine()
        {
            JetAirplaneController airplane = GetComponent<JetAirplaneController>();
            airplane.ChassisInstantDown();
            airplane.LightController.TurnOnAllLights(true);
            airplane.EnginesController.StartEngines();
            airplane.EnginesController.SetRpmByPower(1f, 20f);
            yield return new WaitForSeconds(30f);
            airplane.ChassisUp();
        }
    }
}
