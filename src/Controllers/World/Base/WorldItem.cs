using System;
using Models;
using UnityEngine;

namespace Controllers.World.Base
{
    /// <summary>
    /// An item lying in the world for the player to pick up. ItemType, set on the prefab, is the
    /// item's name and its pool key. Each frame it tells the player whether it is near enough to
    /// pick up.
    /// </summary>
    public class WorldItem : MonoBehaviour, IPoolObject
    {
        public string ItemType;

        public Action<WorldItem> OnWorldItemColled;

        private const float NearSqrDistance = 30f;

        public ItemHolder ItemHolder { get; private set; }

        public float SqrDistToPlayer { get; private set; }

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

        public void UpdateSqrDistanceToPlayer()
        {
            var player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            SqrDistToPlayer = player == null ? float.MaxValue : (player.CachedTransform.position - transform.position).sqrMagnitude;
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

        private void Update()
        {
            var player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            if (player == null || player.Initialized == false)
            {
                return;
            }

            UpdateSqrDistanceToPlayer();
            if (SqrDistToPlayer <= NearSqrDistance)
            {
                player.WorldInteractionController.UpdateNearWorldItem(SqrDistToPlayer, this);
            }
            else
            {
                player.WorldInteractionController.ResetNearWorldItem(this);
            }
        }
    }
}
