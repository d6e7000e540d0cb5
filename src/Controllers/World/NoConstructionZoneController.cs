/*
 * Hides the object's mesh renderer, if it has one, when it wakes; the object itself stays in the
 * scene.
 */
using UnityEngine;

namespace Controllers.World
{
    public class NoConstructionZoneController : MonoBehaviour
    {
        private void Awake()
        {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                meshRenderer.enabled = false;
            }
        }
    }
}
