/*
 * Zone that finds its centre in Awake and returns random terrain-height points on its mesh. It
 * uses the same triangle sampling as NavigationZoneApi, but in a single method.
 */
using UnityEngine;

namespace Controllers.ZoneSystem.ZoneApi
{
    public class TriangulateZoneApi : ZoneApi
    {
        /// <summary>
        /// Public, but overwritten in Awake from the renderer bounds, or set to zero when there is
        /// no renderer.
        /// </summary>
        public Vector3 Center;
        
        protected override void OnAwake()
        {
            var mr = gameObject.GetComponent<MeshRenderer>();
            if (mr != null)
            {
                Center = mr.bounds.center;
                mr.enabled = false;
            }
            else
            {
                Center = Vector3.zero;
            }
        }

        public override Vector3 GetCenter()
        {
            return Center;
        }

        public override Vector3 GetRandomPointVector3()
        {
            var meshFilter = GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                var mesh = meshFilter.sharedMesh;
                if (mesh != null)
                {
                    var triangleCount = mesh.triangles.Length / 3;
                    var selected = UnityEngine.Random.Range(0, triangleCount);
                    var structTriangle = new Triangle()
                    {
                        VertexA = mesh.vertices[mesh.triangles[selected * 3]],
                        VertexB = mesh.vertices[mesh.triangles[selected * 3 + 1]],
                        VertexC = mesh.vertices[mesh.triangles[selected * 3 + 2]],
                    };
                    var zonePoint = structTriangle.GetRandomPoint();
                    // x and z come from the sampled mesh point; y is replaced by the active
                    // terrain's height at that spot.
                    zonePoint.y = Terrain.activeTerrain.SampleHeight(zonePoint);
                    return zonePoint;
                }
                
                // Without a mesh filter or a mesh, the zero vector is returned and no terrain
                // sample is taken.
                return Vector3.zero;
            }
            return Vector3.zero;
        }
    }
}
