namespace Controllers.World.Technics.TransportCustomization
{
    using UnityEngine;

    /// <summary>
    /// The car's headlights, switched on and off together.
    /// </summary>
    public class HeadlightsController : MonoBehaviour
    {
        public Light[] Lights;

        public bool IsOn { get; private set; }

        private void Awake()
        {
            // The lights start off, whatever the prefab says.
            SetLights(false);
        }

        public void SwitchHeadlight()
        {
            SetLights(IsOn == false);
        }

        private void SetLights(bool isOn)
        {
            IsOn = isOn;
            if (Lights == null)
            {
                return;
            }

            foreach (Light headlight in Lights)
            {
                headlight.enabled = isOn;
            }
        }
    }
}
