/*
 * A breakable wooden box that takes its hit points from the template's maximum condition and loses
 * points on each hit. When those points reach zero, it rolls the template's loot nodes, drops
 * every rolled item pack on the ground at its position, and destroys itself. Initialize must run
 * before Hit, because Hit reads hit points and SpawnLootAndDestroy reads the template.
 */
using Controllers.MainManagers;
using Controllers.World.Base;
using Models;
using Models.Items;
using UnityEngine;

namespace Controllers.World.Loot
{
    public class CoastLootBox : MonoBehaviour, IHitable
    {
        private ItemBase _template;
        private float _maxHp;
        private float _currentHp;

        public void Initialize(ItemBase template)
        {
            _template = template;
            // Both maximum and current points start from the template value.
            _maxHp = _currentHp = _template.ConditionProperties.MaxConditionPoints;
        }

        public void Hit(HitMessage message)
        {
            // The box is destroyed at the end of the frame; later hits in it drop nothing more.
            if (!IsAlive())
                return;
            // Damage is the hitting item's damage points times the message coefficient: 20 × 1.5 =
            // 30, so a 50-point box drops to 20 and breaks on the next such hit at -10.
            _currentHp -= message.Item.BaseProperties.DamagePoints * message.DamageCoeff;
            // A hit that leaves exactly zero also breaks the box.
            if (_currentHp <= 0)
            {
                SpawnLootAndDestroy();
            }
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Wood;
        }

        /// <summary>
        /// Changes only the maximum; current points are left as they are.
        /// </summary>
        public void SetMaxHp(float newHp)
        {
            _maxHp = newHp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public float GetCurrentHp()
        {
            return _currentHp;
        }

        /// <summary>
        /// Setting hit points to zero or below does not spawn loot; only Hit does.
        /// </summary>
        public void SetCurrentHp(float hp)
        {
            _currentHp = hp;
        }

        public bool IsAlive()
        {
            return _currentHp > 0;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        public TemplateBase GetTemplate()
        {
            return _template;
        }

        private void SpawnLootAndDestroy()
        {
            // With uninitialized loot properties nothing drops, but the box is still destroyed.
            if (_template.LootItemsProperties.Initialized)
            {
                var levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;

                foreach (LootNode node in _template.LootItemsProperties.Nodes)
                {
                    // Each node is rolled once, and each item and count pair in the result is
                    // dropped as one pack.
                    var itemsDict = node.Roll();
                    foreach (var keyValuePair in itemsDict)
                    {
                        levelManager.ItemCreationManager.WorldItemObjectCreator.DropOnGround(keyValuePair.Key, keyValuePair.Value, transform.position);
                    }
                }
            }
            Destroy(gameObject);
        }
    }
}
