using System.Collections;
using UnityEngine;

namespace Controllers
{
  public class LootRocketController : MonoBehaviour
  {
    public ParticleEmitter RocketSmokeParticlEmitter;

    /// <summary>
    /// Faces the target and flies to it linearly over 4 seconds.
    /// </summary>
    public void MoveTo(Vector3 position)
    {
      RocketSmokeParticlEmitter.emit = false;
      transform.LookAt(position);
      Utility.TweenManager.DoMove(transform, position, 4f, () =>
      {
        StartCoroutine(StopParcticleEnumerator());
        
      }, 0f, DG.Tweening.Ease.Linear);
    }

    /// <summary>
    /// Smoke is turned off again 8 seconds after arrival.
    /// </summary>
    private IEnumerator StopParcticleEnumerator()
    {
      yield return new WaitForSeconds(8);
      RocketSmokeParticlEmitter.emit = false;
    }
  }
}
