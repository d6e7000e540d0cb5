using System.Collections.Generic;
using Models.Interactive;

namespace Models.MultiplayerWorld
{
    /// <summary>
    /// The objects spawned in the world with the id of the player that owns each; -1 is the local
    /// player.
    /// </summary>
    public static class WorldObjectsPool
    {
        private static readonly Dictionary<GroundPlacedBase, int> _groundPlacedItems = new Dictionary<GroundPlacedBase, int>();

        public static void AddGroundPlacedItem(GroundPlacedBase groundPlaced, int ownerId)
        {
            // Objects of a level that has gone are dropped here, so the pool holds the current ones.
            var destroyed = new List<GroundPlacedBase>();
            foreach (var item in _groundPlacedItems.Keys)
            {
                if (item == null)
                {
                    destroyed.Add(item);
                }
            }

            destroyed.ForEach(item => _groundPlacedItems.Remove(item));
            _groundPlacedItems[groundPlaced] = ownerId;
        }
    }
}
