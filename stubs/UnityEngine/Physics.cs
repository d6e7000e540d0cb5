// Stand-in of Unity's physics for running the game here: queries test the world bounds of active
// colliders, and each frame trigger enter, stay and exit and collision enter are sent from bounds
// overlap; a non-kinematic rigidbody with gravity falls onto what is below it. Nothing else of
// dynamics.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collision
    {
        internal Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; private set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public static class Physics
    {
        private static readonly HashSet<KeyValuePair<Collider, Collider>> _touching = new HashSet<KeyValuePair<Collider, Collider>>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity);
        }

        /// <summary>
        /// With no mask given, every layer is tested here, since the default is -1; Unity's
        /// default, DefaultRaycastLayers, leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -1,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            // The ground comes last, looked for only as far as the nearest hit so far.
            foreach (var collider in ActiveColliders().OrderBy(collider => collider is TerrainCollider))
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0
                    || (collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore))
                {
                    continue;
                }

                float distance;
                Vector3 normal;
                if (collider.Intersect(ray, found ? Mathf.Min(maxDistance, hitInfo.distance) : maxDistance, out distance, out normal)
                    && (found == false || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = collider, distance = distance, point = collider.OnSurface(ray.GetPoint(distance)), normal = normal };
                }
            }

            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = -1,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(new Ray(start, end - start), out hit, Vector3.Distance(start, end), layerMask, queryTriggerInteraction);
        }

        internal static IEnumerable<Collider> ActiveColliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(collider => collider.enabled);
        }

        /// <summary>
        /// Where the ray's line enters (near) and leaves (far) the box, as distances along it, with
        /// the normal of the side it enters by; false when it misses the box or the box lies behind.
        /// </summary>
        internal static bool Slab(Ray ray, Bounds box, out float near, out float far, out Vector3 normal)
        {
            normal = Vector3.zero;
            near = float.NegativeInfinity;
            far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis];
                float direction = ray.direction[axis];
                float low = box.min[axis];
                float high = box.max[axis];
                if (Mathf.Abs(direction) < 1E-08f)
                {
                    if (origin < low || origin > high)
                    {
                        return false;
                    }

                    continue;
                }

                float t1 = (low - origin) / direction;
                float t2 = (high - origin) / direction;
                float entry = Mathf.Min(t1, t2);
                if (entry > near)
                {
                    near = entry;
                    normal = Vector3.zero;
                    normal[axis] = direction > 0f ? -1f : 1f;
                }

                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }

            return near <= far && far >= 0f;
        }

        /// <summary>
        /// Each falling body moves down by its speed until its colliders' bottom reaches the top of
        /// a solid collider or the ground under its centre; one it has sunk into a little lifts it
        /// back onto its top.
        /// </summary>
        internal static void MoveBodies(float deltaTime)
        {
            Collider[] solids = null;
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                // A body without gravity is skipped entirely here, unlike Unity, where a
                // non-kinematic rigidbody still moves by its velocity.
                if (body.isKinematic || body.useGravity == false)
                {
                    continue;
                }

                solids = solids ?? ActiveColliders().Where(collider => collider.isTrigger == false).ToArray();
                var own = body.GetComponentsInChildren<Collider>();
                var box = new Bounds(body.transform.position, Vector3.zero);
                foreach (var collider in own)
                {
                    if (collider.enabled && collider.isTrigger == false)
                    {
                        box.Encapsulate(collider.bounds);
                    }
                }

                float support = float.NegativeInfinity;
                foreach (var solid in solids)
                {
                    float top;
                    if (own.Contains(solid) == false && solid.Supports(box, out top))
                    {
                        support = Mathf.Max(support, top);
                    }
                }

                // Gravity is a fixed 9.81 downward here, where Unity takes Physics.gravity; mass
                // and drag play no part, and sideways movement is not stopped by other colliders.
                var velocity = body.velocity + new Vector3(0f, -9.81f, 0f) * deltaTime;
                if (box.min.y + velocity.y * deltaTime <= support)
                {
                    body.transform.position += new Vector3(0f, support - box.min.y, 0f);
                    body.velocity = Vector3.zero;
                }
                else
                {
                    body.transform.position += velocity * deltaTime;
                    body.velocity = velocity;
                }
            }
        }

        /// <summary>
        /// Unlike Unity, pairs touch here without either collider needing a Rigidbody, and solid
        /// pairs get only OnCollisionEnter, never OnCollisionStay or OnCollisionExit.
        /// </summary>
        internal static void SendContacts()
        {
            var colliders = ActiveColliders().ToArray();
            var bounds = colliders.Select(collider => collider.bounds).ToArray();
            var touching = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int first = 0; first < colliders.Length; first++)
            {
                for (int second = first + 1; second < colliders.Length; second++)
                {
                    var a = colliders[first];
                    var b = colliders[second];
                    if (bounds[first].Intersects(bounds[second]) == false || a.gameObject == b.gameObject
                        || a.Touches(bounds[second]) == false || b.Touches(bounds[first]) == false)
                    {
                        continue;
                    }

                    var pair = new KeyValuePair<Collider, Collider>(a, b);
                    touching.Add(pair);
                    bool entered = _touching.Contains(pair) == false;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, b, entered ? "OnTriggerEnter" : "OnTriggerStay", b);
                        Send(b, a, entered ? "OnTriggerEnter" : "OnTriggerStay", a);
                    }
                    else if (entered)
                    {
                        Send(a, b, "OnCollisionEnter", new Collision(b));
                        Send(b, a, "OnCollisionEnter", new Collision(a));
                    }
                }
            }

            foreach (var pair in _touching)
            {
                if (touching.Contains(pair) == false && (pair.Key.isTrigger || pair.Value.isTrigger))
                {
                    Send(pair.Key, pair.Value, "OnTriggerExit", pair.Value);
                    Send(pair.Value, pair.Key, "OnTriggerExit", pair.Key);
                }
            }

            _touching.Clear();
            _touching.UnionWith(touching);
        }

        private static void Send(Collider receiver, Collider other, string message, object argument)
        {
            if (Object.IsNull(receiver))
            {
                return;
            }

            foreach (var behaviour in receiver.gameObject.GetComponents<MonoBehaviour>())
            {
                // Disabled behaviours get no message here, whereas Unity sends trigger and
                // collision messages to disabled MonoBehaviours as well.
                if (behaviour.isActiveAndEnabled)
                {
                    EngineLoop.SendMessage(behaviour, message, argument);
                }
            }
        }
    }
}
