using System.Collections.Generic;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World.Base;
using Models;
using UnityEngine;

namespace Controllers.World.Spawn
{
    /// <summary>
    /// A harvestable object in the world (a tree, a rock). Each hit of the player gives one of each
    /// product it still has to the player's inventory and publishes the mining message; once the
    /// last product is given it tells its placer that it is empty. Its kind is set on the prefab.
    /// </summary>
    public class ResourceProducer : MonoBehaviour, IHitable, IPoolObject
    {
        public ResourceProducerType ProducerType;
        public MaterialType MaterialType = MaterialType.Wood;

        private ResourceProducerTemplate _template;
        private Dictionary<string, int> _products;
        private ResourceProducerWorldPlacer _currentPlacer;
        private Transform _cachedTransform;

        public void Initialize()
        {
            _cachedTransform = transform;
            _template = Models.FactoryManager.ResourceProducerTemplatesPool.GetTemplate(
                Models.FactoryManager.ResourceProducerTemplatesPool.GetNameString(ProducerType));
            RestoreState(null);
        }

        public void SetCurrentPlacer(ResourceProducerWorldPlacer placer)
        {
            _currentPlacer = placer;
        }

        /// <summary>
        /// The products left by item name, a copy for the placer's save model.
        /// </summary>
        public Dictionary<string, int> GetPlacerState()
        {
            return new Dictionary<string, int>(_products);
        }

        /// <summary>
        /// Null (a producer never mined) gives the template's full products.
        /// </summary>
        public void RestoreState(Dictionary<string, int> products)
        {
            _products = new Dictionary<string, int>(products ?? _template.Products);
        }

        public void PlayDestroyVfx()
        {
            var particles = GetComponentInChildren<ParticleSystem>();
            if (particles != null)
            {
                particles.Play();
            }
        }

        public void Hit(HitMessage message)
        {
            // Only the player harvests.
            if (message.Source == null || !message.Source.Player || !IsAlive())
            {
                return;
            }

            var inventory = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory;
            foreach (var itemName in new List<string>(_products.Keys))
            {
                if (_products[itemName] <= 0)
                {
                    continue;
                }

                _products[itemName] -= 1;

                var item = Models.FactoryManager.ItemBasePool.GetItem(itemName);
                inventory.AddItemPackOrDropToTheGround(item, 1, true);
                EventBus.Instance.Publish(Topic.OnResourceMining, new ResourceMiningMessage(item));
            }

            if (!IsAlive() && _currentPlacer != null)
            {
                _currentPlacer.OnEmptyProducer(true);
            }
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType;
        }

        /// <summary>
        /// Health is the count of products left; it is set only by mining.
        /// </summary>
        public float GetMaxHp()
        {
            var max = 0;
            foreach (var amount in _template.Products.Values)
            {
                max += amount;
            }

            return max;
        }

        public float GetCurrentHp()
        {
            var current = 0;
            foreach (var amount in _products.Values)
            {
                current += amount;
            }

            return current;
        }

        public bool NeedShowDamage()
        {
            return false;
        }

        public void SetMaxHp(float newHp)
        {
        }

        public void SetCurrentHp(float hp)
        {
        }

        public bool IsAlive()
        {
            return GetCurrentHp() > 0;
        }

        public Transform GetCachedTransform()
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }

            return _cachedTransform;
        }

        public void OnObjectPulled()
        {
            _currentPlacer = null;
        }

        public void OnObjectGetFromPull()
        {
        }
    }
}
