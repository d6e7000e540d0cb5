// Stand-in of Unity's Rigidbody for running the game here: a non-kinematic body with gravity falls,
// each frame step, until it rests on a collider below it (the ground counts). Nothing else of
// dynamics.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }

        public bool useGravity { get; set; } = true;

        public Vector3 velocity { get; set; }

        public float mass { get; set; } = 1f;
    }
}
