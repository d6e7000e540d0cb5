/*
 * Represents one square cell of the world grid, centred at Position (x for world x, y for world z)
 * with side Size, holding the terrain trees and cluster objects inside it. GameSpaceManager
 * activates and deactivates it, and each switch is passed on to every registered object. While the
 * cluster is active, its objects are updated each frame.
 */
using System.Collections.Generic;
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.World.SpacePartitioning
{
    public class GameSpaceCluster
    {
        public IntVector2 Position;
        public float Size;

        public readonly List<BasicTreeData> TreesInstances = new List<BasicTreeData>();
        public readonly List<IClusterObject> ClusterPlacers = new List<IClusterObject>();
        
        public bool IsActive { get; private set; }

        public bool IsPointInside(Vector3 position)
        {
            // The bounds are strict, so a point exactly on an edge lies in no cluster; with centre
            // 250 and size 100, x must lie strictly between 200 and 300.
            if (position.x > Position.x - Size / 2 &&
                position.x < Position.x + Size / 2 &&
                position.z > Position.y - Size / 2 &&
                position.z < Position.y + Size / 2)
            {
                return true;
            }
            
            return false;
        }
        
        public void Activate()
        {
            IsActive = true;
            
            // Walking backwards keeps the loop valid if an object removes itself from
            // ClusterPlacers during the call.
            for (var i = ClusterPlacers.Count - 1; i >= 0; i--)
            {
                ClusterPlacers[i].ActivateObject();
            }
        }

        public void Deactivate()
        {
            IsActive = false;

            for (var i = ClusterPlacers.Count - 1; i >= 0; i--)
            {
                ClusterPlacers[i].DeactivateObject();
            }
        }

        public void AddTree(BasicTreeData tree)
        {
            TreesInstances.Add(tree);
        }

        public void AddClusterObject(IClusterObject placer)
        {
            if (!ClusterPlacers.Contains(placer))
            {
                ClusterPlacers.Add(placer);
            }
        }
        
        public void RemoveClusterObject(IClusterObject placer)
        {
            if (ClusterPlacers.Contains(placer))
            {
                ClusterPlacers.Remove(placer);
            }
        }

        public void ManualUpdate(float timeDelta, bool debugMode = false)
        {
            for (var i = ClusterPlacers.Count - 1; i >= 0; i--)
            {
                ClusterPlacers[i].ManualUpdate(timeDelta);
            }
        }
    }
}
