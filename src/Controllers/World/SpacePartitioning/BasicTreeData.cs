/*
 * Holds one terrain tree's world position, its height scale and its index in the terrain's tree
 * instance array.
 */
using UnityEngine;

namespace Controllers.World.SpacePartitioning
{
    public class BasicTreeData
    {
        public Vector3 Position;
        public float HeightScale;
        public int TreeInstanceId;

        public BasicTreeData(Vector3 position, float heightscale, int treeInstanceId)
        {
            Position = position;
            HeightScale = heightscale;
            TreeInstanceId = treeInstanceId;
        }
    }
}
