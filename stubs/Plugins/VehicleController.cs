// Stand-in of Edy's Vehicle Physics' EVP.VehicleController for running the game here: no wheel
// physics. The speed follows the throttle and brake inputs plainly and moves the transform along
// its forward axis; the steer input turns it while it moves.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float maxSpeedForward = 27.0f;
        public float maxSpeedReverse = 12.0f;
        public float acceleration = 5.0f;
        public float brakeDeceleration = 10.0f;
        public float maxSteerAngle = 35.0f;

        public float steerInput;
        public float throttleInput;
        public float brakeInput;

        /// <summary>
        /// Forward speed in metres per second; negative when reversing.
        /// </summary>
        public float speed { get; private set; }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            float throttle = Mathf.Clamp(throttleInput, -1f, 1f);
            bool braking = brakeInput > 0f;
            float targetSpeed = braking ? 0f : (throttle >= 0f ? throttle * maxSpeedForward : throttle * maxSpeedReverse);
            float change = (braking ? brakeDeceleration : acceleration) * deltaTime;

            speed = Mathf.MoveTowards(speed, targetSpeed, change);
            if (speed != 0f)
            {
                float turn = Mathf.Clamp(steerInput, -1f, 1f) * maxSteerAngle * deltaTime * (speed / maxSpeedForward);
                transform.Rotate(0f, turn, 0f);
                transform.position = transform.position + transform.forward * (speed * deltaTime);
            }
        }
    }
}
