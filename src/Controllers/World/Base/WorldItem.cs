using System;
using Models;
using UnityEngine;

namespace Controllers.World.Base
{
    /// <summary>
    /// An item lying in the world for the player to pick up. ItemType, set on the prefab, is the
    /// item's name and its pool key.
    /// </summary>
    public class WorldItem : MonoBehaviour, IPoolObject
    {
        public string ItemType;

        public Action<WorldItem> OnWorldItemColled;

        public ItemHolder ItemHolder { get; private set; }

        public void Initialize(ItemHolder itemHolder)
        {
            ItemHolder = itemHolder;
        }

        /// <summary>
        /// Called when the player has taken the item.
        /// </summary>
        public void OnItemCollected()
        {
            if (OnWorldItemColled != null)
            {
                OnWorldItemColled(this);
            }
        }

        public Transform GetCachedTransform()
        {
            return transform;
        }

        public void OnObjectPulled()
        {
            ItemHolder = null;
        }

        public void OnObjectGetFromPull()
        {
        }
    }
}
