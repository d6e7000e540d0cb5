using System.Collections;
using UnityEngine;

namespace Controllers.World.Airplanes
{
    /// <summary>
    /// The engines of an airplane: started at idle power, then brought to a power (0 to 1) over a
    /// time; the engines' sound plays while they run.
    /// </summary>
    public class AirplaneEnginesController : MonoBehaviour
    {
        private const float IDLE_POWER = 0.2f;

        public AudioSource EnginesAudio;

        public float Power { get; private set; }

        public void StartEngines()
        {
            Power = IDLE_POWER;
            EnginesAudio.Play();
        }

        public void SetRpmByPower(float power, float time)
        {
            StopAllCoroutines();
            StartCoroutine(ChangePowerCoroutine(power, time));
        }

        private IEnumerator ChangePowerCoroutine(float power, float time)
        {
            float startPower = Power;
            for (float t = 0f; t < time; t += Time.deltaTime)
            {
                Power = Mathf.Lerp(startPower, power, t / time);
                yield return null;
            }

            Power = power;
        }
    }
}
