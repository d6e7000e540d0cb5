using UnityEngine;

namespace Models.MapConstructions
{
    /// <summary>
    /// Sits on a collider of an object and names the object that a hit on that collider means.
    /// </summary>
    public class HitableReference : MonoBehaviour
    {
        public GameObject HitableObject;
    }
}
