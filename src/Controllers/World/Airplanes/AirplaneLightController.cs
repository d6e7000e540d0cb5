/*
 * Switches every light in Lights on or off together; an empty array changes nothing.
 */
using UnityEngine;

namespace Controllers.World.Airplanes
{
    /// <summary>
    /// The lights of an airplane.
    /// </summary>
    public class AirplaneLightController : MonoBehaviour
    {
        public Light[] Lights;

        public void TurnOnAllLights(bool isOn)
        {
            foreach (var light in Lights)
            {
                light.enabled = isOn;
            }
        }
    }
}
