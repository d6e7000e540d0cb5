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
        /// Whether a box that overlaps this collider's box touches the collider: always, for a
        /// collider that fills its box.
        /// </summary>
        internal virtual bool Touches(Bounds box)
        {
            return true;
        }

        /// <summary>
        /// The point where a ray met the collider, put exactly on its surface.
        /// </summary>
        internal virtual Vector3 OnSurface(Vector3 point)
        {
            return point;
        }

        /// <summary>
        /// Whether a falling box is held up by this collider, and at what height: the collider's
        /// top lies under the box's centre (a box that has sunk a little into it rests on it), their
        /// boxes overlapping across.
        /// </summary>
        internal virtual bool Supports(Bounds box, out float top)
        {
            var own = bounds;
            top = own.max.y;
            return top <= box.center.y && own.min.x < box.max.x && own.max.x > box.min.x && own.min.z < box.max.z && own.max.z > box.min.z;
        }

        /// <summary>
        /// The distance along the ray to where it enters the collider's box; a ray that starts
        /// inside the box does not hit it.
        /// </summary>
        internal virtual bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            var box = bounds;
            float far;
            bool crosses = Physics.Slab(ray, box, out distance, out far, out normal);
            return crosses && box.Contains(ray.origin) == false && distance >= 0f && distance <= maxDistance;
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
    /// The terrain's ground: its box reaches from under the lowest to the highest ground, and rays,
    /// contacts and resting bodies meet the ground's height under them.
    /// </summary>
    public class TerrainCollider : Collider
    {
        private const float MarchStep = 0.5f;

        private Terrain Terrain
        {
            get { return GetComponent<Terrain>(); }
        }

        public override Bounds bounds
        {
            get
            {
                var data = Terrain.terrainData;
                var box = new Bounds();
                box.SetMinMax(transform.position + new Vector3(-Terrain.Size / 2f, data.MinHeight - 1f, -Terrain.Size / 2f),
                    transform.position + new Vector3(Terrain.Size / 2f, data.MaxHeight, Terrain.Size / 2f));
                return box;
            }
        }

        /// <summary>
        /// A box touches the ground when its bottom is at or below the height under its centre.
        /// </summary>
        internal override bool Touches(Bounds box)
        {
            return box.min.y <= Terrain.SampleHeight(box.center);
        }

        internal override Vector3 OnSurface(Vector3 point)
        {
            point.y = Terrain.SampleHeight(point);
            return point;
        }

        /// <summary>
        /// The ground holds up a box whose centre is above the ground's height under it.
        /// </summary>
        internal override bool Supports(Bounds box, out float top)
        {
            top = Terrain.SampleHeight(box.center);
            return top <= box.center.y;
        }

        /// <summary>
        /// Where the ray goes down into the ground: it steps along the ray until it is below the
        /// ground, then halves the last step. A ray that starts under the ground does not hit it.
        /// </summary>
        internal override bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            var terrain = Terrain;
            if (ray.origin.y < terrain.SampleHeight(ray.origin) - 0.001f)
            {
                return false;
            }

            float near, far;
            if (Physics.Slab(ray, bounds, out near, out far, out normal) == false)
            {
                return false;
            }

            // Each step goes as far as the ground could rise to meet the ray from the height
            // above it, at least half a unit.
            float length = Mathf.Min(maxDistance, far);
            float rate = Mathf.Max(1E-06f, Mathf.Abs(ray.direction.y) + terrain.terrainData.Steepness * new Vector2(ray.direction.x, ray.direction.z).magnitude);
            float gap = ray.origin.y - terrain.SampleHeight(ray.origin);
            float above = 0f;
            while (above < length)
            {
                float below = Mathf.Min(length, above + Mathf.Max(MarchStep, gap / rate));
                gap = ray.GetPoint(below).y - terrain.SampleHeight(ray.GetPoint(below));
                if (gap >= -0.0001f)
                {
                    above = below;
                    continue;
                }

                for (int halving = 0; halving < 24; halving++)
                {
                    float middle = (above + below) / 2f;
                    if (ray.GetPoint(middle).y >= terrain.SampleHeight(ray.GetPoint(middle)))
                    {
                        above = middle;
                    }
                    else
                    {
                        below = middle;
                    }
                }

                distance = above;
                var point = ray.GetPoint(distance);
                float height = terrain.SampleHeight(point);
                normal = new Vector3(height - terrain.SampleHeight(point + Vector3.right), 1f, height - terrain.SampleHeight(point + Vector3.forward)).normalized;
                return true;
            }

            return false;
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
