using System.Collections;
using UnityEngine;

namespace Controllers
{
  public class LootRocketController : MonoBehaviour
  {
    public ParticleEmitter RocketSmokeParticlEmitter;

    /// <summary>
    /// Faces the target and flies to it linearly over 4 seconds, its smoke on.
    /// </summary>
    public void MoveTo(Vector3 position)
    {
      RocketSmokeParticlEmitter.emit = true;
      transform.LookAt(position);
      Utility.TweenManager.DoMove(transform, position, 4f, () =>
      {
        StartCoroutine(StopParcticleEnumerator());
        
      }, 0f, DG.Tweening.Ease.Linear);
    }

    /// <summary>
    /// The smoke is turned off 8 seconds after arrival.
    /// </summary>
    private IEnumerator StopParcticleEnumerator()
    {
      yield return new WaitForSeconds(8);
      RocketSmokeParticlEmitter.emit = false;
    }
  }
}
