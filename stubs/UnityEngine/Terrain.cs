// Stand-in of Unity's Terrain for running the game here: the scene's flat ground at height 0,
// 2,000 units square around the origin, made when first asked for.
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        internal const float Size = 2000f;

        private static Terrain _activeTerrain;

        public static Terrain activeTerrain
        {
            get
            {
                if (_activeTerrain == null)
                {
                    var ground = new GameObject("Terrain");
                    ground.AddComponent<TerrainCollider>();
                    _activeTerrain = ground.AddComponent<Terrain>();
                    _activeTerrain.terrainData = new TerrainData();
                }

                return _activeTerrain;
            }
        }

        public TerrainData terrainData { get; private set; }

        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }

    public class TerrainData
    {
        public Vector3 size
        {
            get { return new Vector3(Terrain.Size, 0f, Terrain.Size); }
        }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, size); }
        }

        public TreeInstance[] treeInstances
        {
            get { return new TreeInstance[0]; }
        }
    }

    public struct TreeInstance
    {
        public Vector3 position;
        public float heightScale;
    }
}
