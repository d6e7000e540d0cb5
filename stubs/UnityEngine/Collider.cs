// Stand-ins of Unity's colliders for running the game here: each has world bounds, an axis-aligned
// box that the physics stand-in tests.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>
        /// The world box around a local box of this object.
        /// </summary>
        protected Bounds WorldBox(Vector3 localCenter, Vector3 localSize)
        {
            var box = new Bounds(transform.TransformPoint(localCenter), Vector3.zero);
            for (int corner = 0; corner < 8; corner++)
            {
                var offset = new Vector3(
                    (corner & 1) == 0 ? -0.5f : 0.5f,
                    (corner & 2) == 0 ? -0.5f : 0.5f,
                    (corner & 4) == 0 ? -0.5f : 0.5f);
                box.Encapsulate(transform.TransformPoint(localCenter + Vector3.Scale(offset, localSize)));
            }

            return box;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBox(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get { return WorldBox(center, Vector3.one * radius * 2f); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public override Bounds bounds
        {
            get { return WorldBox(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f)); }
        }
    }

    /// <summary>
    /// The flat ground: 2,000 units square around the origin, its top at height 0.
    /// </summary>
    public class TerrainCollider : Collider
    {
        public override Bounds bounds
        {
            get { return new Bounds(new Vector3(0f, -0.5f, 0f), new Vector3(Terrain.Size, 1f, Terrain.Size)); }
        }
    }

    /// <summary>
    /// Moves its object as asked, not into the ground, and is grounded when it stands on it.
    /// </summary>
    public class CharacterController : CapsuleCollider
    {
        public bool isGrounded { get; private set; }

        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            Vector3 target = start + motion;
            float ground = Terrain.activeTerrain.SampleHeight(target);
            isGrounded = target.y <= ground;
            if (isGrounded)
            {
                target.y = ground;
            }

            transform.position = target;
            velocity = Time.deltaTime > 0f ? (target - start) / Time.deltaTime : Vector3.zero;
        }
    }
}
