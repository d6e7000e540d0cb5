// Stand-in of Unity's UnityEngine.AI.NavMesh for running the game here: the navigation mesh is the
// terrain's ground (2,000 units square around the origin), all of it of the "Walkable" area.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }

        public float distance { get; set; }

        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        private const int WalkableArea = 0;
        private static readonly string[] _areaNames = { "Walkable", "Not Walkable", "Jump" };

        /// <summary>
        /// The area index of the name, or -1 for an unknown name.
        /// </summary>
        public static int GetAreaFromName(string areaName)
        {
            return System.Array.IndexOf(_areaNames, areaName);
        }

        /// <summary>
        /// The nearest ground point to the source, found when it lies within maxDistance and the
        /// mask holds the walkable area.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            if (HasWalkable(areaMask) == false)
            {
                return false;
            }

            Vector3 nearest = ClosestGroundPoint(sourcePosition);
            float distance = Vector3.Distance(sourcePosition, nearest);
            if (distance > maxDistance)
            {
                return false;
            }

            hit = new NavMeshHit { position = nearest, distance = distance, hit = true };
            return true;
        }

        /// <summary>
        /// Traces along the ground from source to target: true, with the point where it stops, when
        /// the ground's edge comes between them or the source is off the ground.
        /// </summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            Vector3 from = new Vector3(sourcePosition.x, 0f, sourcePosition.z);
            Vector3 to = new Vector3(targetPosition.x, 0f, targetPosition.z);
            if (HasWalkable(areaMask) == false || IsOnGround(from) == false)
            {
                hit = new NavMeshHit { position = from, distance = 0f, hit = true };
                return true;
            }

            if (IsOnGround(to))
            {
                hit = new NavMeshHit { position = to, distance = Vector3.Distance(from, to), hit = false };
                return false;
            }

            // The segment leaves the square: it stops at the first side it crosses.
            float half = Terrain.activeTerrain.terrainData.size.x * 0.5f;
            float t = 1f;
            t = Mathf.Min(t, EdgeFraction(from.x, to.x, half));
            t = Mathf.Min(t, EdgeFraction(from.z, to.z, half));
            Vector3 edge = Vector3.Lerp(from, to, t);
            hit = new NavMeshHit { position = edge, distance = Vector3.Distance(from, edge), hit = true };
            return true;
        }

        private static bool HasWalkable(int areaMask)
        {
            return (areaMask & (1 << WalkableArea)) != 0;
        }

        private static bool IsOnGround(Vector3 point)
        {
            float half = Terrain.activeTerrain.terrainData.size.x * 0.5f;
            return Mathf.Abs(point.x) <= half && Mathf.Abs(point.z) <= half;
        }

        private static Vector3 ClosestGroundPoint(Vector3 point)
        {
            float half = Terrain.activeTerrain.terrainData.size.x * 0.5f;
            Vector3 ground = new Vector3(Mathf.Clamp(point.x, -half, half), 0f, Mathf.Clamp(point.z, -half, half));
            ground.y = Terrain.activeTerrain.SampleHeight(ground);
            return ground;
        }

        /// <summary>
        /// The fraction of the way from one coordinate to another at which it reaches the side of
        /// the square, 1 when it stays inside.
        /// </summary>
        private static float EdgeFraction(float from, float to, float half)
        {
            if (Mathf.Abs(to) <= half || Mathf.Approximately(from, to))
            {
                return 1f;
            }

            float side = to > 0f ? half : -half;
            return (side - from) / (to - from);
        }
    }
}
