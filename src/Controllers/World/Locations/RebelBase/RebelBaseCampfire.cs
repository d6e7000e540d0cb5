/*
 * Switches a campfire's flames (including child particle systems), smoke and light object on or
 * off together; RebelBaseLocation calls these on activation and deactivation.
 */
using UnityEngine;

namespace Controllers.World.Locations.RebelBase
{
    public class RebelBaseCampfire: MonoBehaviour
    {
        public ParticleSystem CampfireParticleSystem;
        public ParticleSystem CampfireSmokeParticleSystem;
        public GameObject CampfireLight;
        
        public void ActivateObject()
        {
            CampfireParticleSystem.Play(true);
            CampfireSmokeParticleSystem.Play();
            CampfireLight.SetActive(true);
        }
        
        public void DeactivateObject()
        {
            CampfireParticleSystem.Stop(true);
            CampfireSmokeParticleSystem.Stop();
            CampfireLight.SetActive(false);
        }
    }
}
