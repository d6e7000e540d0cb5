/*
 * Zone that provides its mesh centre and random points on its mesh, with the height taken from the
 * active terrain. Initialize must be called to compute Center; until then Center is Vector3.zero.
 */
using UnityEngine;

namespace Controllers.ZoneSystem.ZoneApi
{
    public class NavigationZoneApi : ZoneApi
    {
        public bool EnableDebug { get; set; }
        public Vector3 Center { get; protected set; }

        public void Initialize () {
            CalculateZoneCenter();
        }
		
        private void CalculateZoneCenter()
        {
            var mr = gameObject.GetComponent<MeshRenderer>();
            if (mr != null)
            {
                Center = mr.bounds.center;
                // The renderer is hidden after its bounds centre is read.
                mr.enabled = false;
            }
            else
            {
                Center = Vector3.zero;
            }
        }

        public Vector3 GetRandomPointInside()
        {
            var meshFilter = GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                var mesh = meshFilter.sharedMesh;
                if (mesh != null)
                {
                    // Each triangle uses three indices. A mesh with 12 indices has 4 triangles,
                    // the integer Random.Range picks 0 to 3, and triangle 2 uses indices 6, 7 and
                    // 8.
                    var triangleCount = mesh.triangles.Length / 3;
                    var selected = UnityEngine.Random.Range(0, triangleCount);
                    var structTriangle = new Triangle()
                    {
                        VertexA = mesh.vertices[mesh.triangles[selected * 3]],
                        VertexB = mesh.vertices[mesh.triangles[selected * 3 + 1]],
                        VertexC = mesh.vertices[mesh.triangles[selected * 3 + 2]],
                    };
                    return structTriangle.GetRandomPoint();
                }
                return Vector3.zero;
            }
            return Vector3.zero;
        }

        public override Vector3 GetRandomPointVector3()
        {
            var zonePoint = GetRandomPointInside();
            // Only y changes: x and z from the mesh point are kept, and y becomes the active
            // terrain's height there.
            zonePoint.y = Terrain.activeTerrain.SampleHeight(zonePoint);
            return zonePoint;
        }

        public override Vector3 GetCenter()
        {
            return Center;
        }
    }

    public struct Triangle
    {
        public Vector3 VertexA;
        public Vector3 VertexB;
        public Vector3 VertexC;

        public Vector3 GetRandomPoint()
        {
            // p lies on edge AB, q lies on edge AC, and the result lies on segment pq, so the
            // point stays inside the triangle. If all three randoms are 0.5, the result is A +
            // 0.25(B−A) + 0.25(C−A).
            var p = VertexA + (VertexB - VertexA) * Random.Range(0f, 1f);
            var q = VertexA + (VertexC - VertexA) * Random.Range(0f, 1f);
            return p + (q - p) * Random.Range(0f, 1f);
        }
    }
}
