// Stand-in of Edy's Vehicle Physics' EVP.VehicleAudio for running the game here: it plays nothing
// and only keeps a simulated engine rpm that follows the vehicle's speed.
using UnityEngine;

namespace EVP
{
    public class VehicleAudio : MonoBehaviour
    {
        public float idleRpm = 600.0f;
        public float maxRpm = 6000.0f;

        public float simulatedEngineRpm { get; private set; }

        private VehicleController _vehicle;

        private void Awake()
        {
            _vehicle = GetComponent<VehicleController>();
            simulatedEngineRpm = idleRpm;
        }

        private void Update()
        {
            float speedRatio = _vehicle == null ? 0f : Mathf.Abs(_vehicle.speed) / _vehicle.maxSpeedForward;
            simulatedEngineRpm = Mathf.Lerp(idleRpm, maxRpm, speedRatio);
        }
    }
}
