/*
 * Splits a box-shaped zone into a grid of points 100 units apart and registers a small cluster
 * object at each point with the game-space cluster system. The owning location is activated while
 * at least one of those points is active, and deactivated when the last one goes inactive.
 * Initialize must run first: it stores the location, builds ZoneBounds from the current position
 * and Size, and then creates the grid objects. Those objects forward their ActivateObject and
 * DeactivateObject calls to this zone, which keeps a de-duplicated list of active points.
 * GetBounds exposes the same bounds to the nav mesh code.
 */
using ThirdParty.NavMeshComponents;
using UnityEngine;

namespace Controllers.World.Locations
{
    public class ZoneTrigger : MonoBehaviour, INavMeshBox
    {
        private Transform _cachedTransform;
        /// <summary>
        /// Looks up the component's transform on first access and reuses it after that.
        /// </summary>
        public Transform CachedTransform
        {
            get
            {
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }
                return _cachedTransform;
            }
        }

        /// <summary>
        /// Full extents of the zone: x and z set the grid size in CreateZoneTriggers, and all three
        /// axes size ZoneBounds around the position.
        /// </summary>
        public Vector3 Size;

        public LocationMainComponent LocationComponent
        {
            get;
            private set;
        }
        /// <summary>
        /// Tracks the current state so that Activate and Deactivate run only on a real change, not
        /// on every add or remove.
        /// </summary>
        public bool IsActivated
        {
            get;
            private set;
        }

        public Bounds ZoneBounds
        {
            get;
            private set;
        }

        //The list with which objects are currently triggering this zone
        private readonly System.Collections.Generic.List<ZoneTriggerClusterObject> _activeTriggers = new System.Collections.Generic.List<ZoneTriggerClusterObject>();

        //The list with all the clusters objects of the zone
        private readonly System.Collections.Generic.List<ZoneTriggerClusterObject> _allTriggers = new System.Collections.Generic.List<ZoneTriggerClusterObject>();

        public void Initialize(LocationMainComponent locationComponent) 
        {
            LocationComponent = locationComponent;
            // Uses the position at Initialize time, so moving the object later does not move
            // ZoneBounds.
            ZoneBounds = new Bounds(CachedTransform.position, Size);
            CreateZoneTriggers();
        }

        public Bounds GetBounds()
        {
            return ZoneBounds;
        }

        /// <summary>
        /// The Contains check keeps each point in the list at most once, so one deactivation is
        /// enough even after repeated activations. EnableZone runs every time but does nothing if
        /// the zone is already active.
        /// </summary>
        private void AddActiveTrigger(ZoneTriggerClusterObject trigger)
        {
            if (!_activeTriggers.Contains(trigger))
            {
                _activeTriggers.Add(trigger);
            }
            EnableZone();
        }

        /// <summary>
        /// Disables the zone only when no point is left active; removing a point that was never
        /// added still reaches DisableZone, which returns early if the zone is already inactive.
        /// </summary>
        private void RemoveActiveTrigger(ZoneTriggerClusterObject trigger)
        {
            if (_activeTriggers.Contains(trigger))
            {
                _activeTriggers.Remove(trigger);
            }
            if (_activeTriggers.Count == 0)
            {
                DisableZone();
            }
        }

        private void EnableZone()
        {
            if (IsActivated) 
                return;
            IsActivated = true;
            // The state still changes when no location was given; only the Activate call is
            // skipped.
            if (LocationComponent != null)
            {
                LocationComponent.Activate();
            }
        }

        private void DisableZone()
        {
            if (!IsActivated) 
                return;
            IsActivated = false;
            if (LocationComponent != null)
            {
                LocationComponent.Deactivate();
            }
        }

        //Decompose our zone on cluster points and add it to our clusters list
        private void CreateZoneTriggers() 
        {            
            const int clusterSize = 100;
            var currentCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(CachedTransform.position);
            // Integer truncation sets the grid size: Size.x 250 gives 2 columns, and any size
            // below 100 gives 0, which creates no points on that axis.
            int xSize = (int)(Size.x / clusterSize);
            int ySize = (int)(Size.z / clusterSize);

            // The grid is centred on the cluster found at the zone position, not on the transform
            // itself; the cluster's Position x and y become world x and z. Integer halving sets
            // the offset: with 3 columns, xSize / 2 = 1, giving points at -100, 0 and +100 from
            // the cluster; with 2 columns the points are at -100 and 0.
            var startPoint = new Vector3(currentCluster.Position.x, 0, currentCluster.Position.y) - new Vector3(xSize / 2, 0, ySize / 2) * clusterSize;
            for (int i = 0; i < xSize; i++)
            {
                for (int j = 0; j < ySize; j++)
                {
                    // Every point sits at y = 0 and is kept in _allTriggers whether or not it
                    // found a cluster.
                    _allTriggers.Add(new ZoneTriggerClusterObject(
                        this, startPoint + new Vector3(i, 0, j) * clusterSize));
                }
            }
        }


        //A little dummy object that has IClusterObject interface and storage itself inside the cluster
        private class ZoneTriggerClusterObject : Controllers.World.SpacePartitioning.IClusterObject
        {
            private readonly Vector3 _position;
            private readonly ZoneTrigger _parent;

            /// <summary>
            /// Registers itself with the cluster that contains its point, if one is found; a point
            /// outside every cluster is never added to one.
            /// </summary>
            public ZoneTriggerClusterObject(ZoneTrigger parent, Vector3 point)
            {
                _parent = parent;
                _position = point;
                var cluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(_position);
                if (cluster != null)
                {
                    cluster.AddClusterObject(this);
                }
            }

            public void ActivateObject()
            {
                _parent.AddActiveTrigger(this);
            }

            public void DeactivateObject()
            {
                _parent.RemoveActiveTrigger(this);
            }

            public void ManualUpdate(float timeDelta)
            {
            }

            /// <summary>
            /// Returns the grid point fixed at construction.
            /// </summary>
            public Vector3 GetPosition()
            {
                return _position;
            }
        }
    }
}
