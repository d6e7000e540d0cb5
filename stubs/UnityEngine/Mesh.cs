// Stand-ins of Unity's Mesh and MeshFilter for running the game here: a mesh is only its vertex
// and triangle lists, given in a prefab as {"vertices": [[x, y, z], ...], "triangles": [...]}.
// Nothing is drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public int[] triangles { get; set; } = new int[0];

        /// <summary>
        /// The box around the vertices, in the mesh's own space.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }

                var box = new Bounds(vertices[0], Vector3.zero);
                foreach (var vertex in vertices)
                {
                    box.Encapsulate(vertex);
                }

                return box;
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
