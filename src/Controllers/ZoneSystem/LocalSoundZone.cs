/*
 * Trigger zone that tells the ambient sound manager given to Initialize when the player enters or
 * leaves it. While the player is inside, that manager plays the sound for SoundZoneType instead of
 * its place-based choice.
 */
using UnityEngine;
using Controllers.World.Wheather;

namespace Controllers.ZoneSystem
{ 
    public class LocalSoundZone : TriggeredZone
    {
        public PlayerGlobalSoundZone SoundZoneType;
        private WorldAmbientSoundsManager _wasManager;
    
        protected override void OnInitialize(object param)
        {
            TargetTag = "Player";
            _wasManager = (WorldAmbientSoundsManager) param;
        }

        protected override  void OnEnterTarget(Collider other)
        {
           _wasManager.EnterLocalSoundZone(this);
        }

        protected override void OnExitTarget(Collider other)
        {
            _wasManager.ExitLocalSoundZone(this);
        }
    }
}
