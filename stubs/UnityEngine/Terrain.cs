// Stand-in of Unity's Terrain for running the game here: the scene's ground, 2,000 units square
// around its object's position. Its plain shape comes from the scene's terrain prefab: land at one
// height out to a radius, a shore sloping down to the sea floor, and hollows sunk into the land.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        internal const float Size = 2000f;

        private static readonly List<Terrain> _terrains = new List<Terrain>();

        public Terrain()
        {
            _terrains.Add(this);
        }

        /// <summary>
        /// The terrain of the loaded scene (the one loaded last), or null when the scene has none.
        /// </summary>
        public static Terrain activeTerrain
        {
            get
            {
                _terrains.RemoveAll(terrain => terrain.IsDestroyed);
                for (int index = _terrains.Count - 1; index >= 0; index--)
                {
                    var terrain = _terrains[index];
                    if (terrain.Owner != null && terrain.Owner.InScene && terrain.isActiveAndEnabled)
                    {
                        return terrain;
                    }
                }

                return null;
            }
        }

        public TerrainData terrainData { get; private set; } = new TerrainData();

        public float SampleHeight(Vector3 worldPosition)
        {
            var local = worldPosition - transform.position;
            return transform.position.y + terrainData.HeightAt(local.x, local.z);
        }
    }

    public class TerrainData
    {
        public float LandHeight;
        public float LandRadius;
        public float ShoreWidth;
        public float SeaFloorHeight;
        public List<TerrainHollow> Hollows = new List<TerrainHollow>();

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

        internal float MinHeight
        {
            get
            {
                float lowest = Mathf.Min(LandHeight, SeaFloorHeight);
                foreach (var hollow in Hollows)
                {
                    lowest = Mathf.Min(lowest, LandHeight - hollow.Depth);
                }

                return lowest;
            }
        }

        internal float MaxHeight
        {
            get { return Mathf.Max(LandHeight, SeaFloorHeight); }
        }

        /// <summary>
        /// The most the ground rises for a unit across.
        /// </summary>
        internal float Steepness
        {
            get
            {
                float steepness = ShoreWidth > 0f ? Mathf.Abs(LandHeight - SeaFloorHeight) / ShoreWidth : 0f;
                foreach (var hollow in Hollows)
                {
                    steepness += hollow.Depth / hollow.Radius;
                }

                return steepness;
            }
        }

        /// <summary>
        /// The height at a point given from the terrain's centre: the land's height out to its
        /// radius, then down the shore in a straight slope to the sea floor; a hollow sinks the
        /// ground to its depth at its centre.
        /// </summary>
        internal float HeightAt(float x, float z)
        {
            float radius = Mathf.Sqrt(x * x + z * z);
            float height = radius <= LandRadius ? LandHeight
                : radius >= LandRadius + ShoreWidth ? SeaFloorHeight
                : Mathf.Lerp(LandHeight, SeaFloorHeight, (radius - LandRadius) / ShoreWidth);
            foreach (var hollow in Hollows)
            {
                float distance = Vector2.Distance(new Vector2(x, z), hollow.Center);
                if (distance < hollow.Radius)
                {
                    height -= hollow.Depth * (1f - distance / hollow.Radius);
                }
            }

            return height;
        }
    }

    public class TerrainHollow
    {
        public Vector2 Center;
        public float Radius;
        public float Depth;
    }

    public struct TreeInstance
    {
        public Vector3 position;
        public float heightScale;
    }
}
