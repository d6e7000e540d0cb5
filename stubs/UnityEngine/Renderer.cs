// Stand-ins of Unity's UnityEngine.Renderer and MeshRenderer for running the game here: they keep
// their materials and enabled state and draw nothing. A prefab names the materials in the field
// "_materials" (each {"_name": ...}). As in Unity, the first read of material or materials gives
// this renderer its own copies, so a colour set on them reaches no other object.
namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>
        /// The world box of the object's mesh.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }

                var meshBounds = filter.sharedMesh.bounds;
                return new Bounds(transform.TransformPoint(meshBounds.center), Vector3.Scale(meshBounds.size, transform.lossyScale));
            }
        }

        private Material[] _materials = new Material[0];
        private bool _ownMaterials;

        public bool enabled { get; set; } = true;

        public Material[] materials
        {
            get
            {
                MakeOwnMaterials();
                return _materials;
            }
            set
            {
                _materials = value ?? new Material[0];
                _ownMaterials = true;
            }
        }

        public Material material
        {
            get
            {
                MakeOwnMaterials();
                return _materials.Length > 0 ? _materials[0] : null;
            }
            set { materials = new[] { value }; }
        }

        private void MakeOwnMaterials()
        {
            if (_ownMaterials)
            {
                return;
            }

            var own = new Material[_materials.Length];
            for (int index = 0; index < _materials.Length; index++)
            {
                var shared = _materials[index];
                own[index] = shared == null ? null : new Material { name = shared.name, color = shared.color };
            }

            _materials = own;

            _ownMaterials = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
