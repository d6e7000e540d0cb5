/*
 * Body-part collider that passes hits and health queries to its linked life form. PartCoefficient
 * scales damage before BasicLifeForm.Hit rounds it up: 2.0 turns 10 damage into 20. Both health
 * setters do nothing, so health cannot be changed through a part, and damage is shown only while
 * the creature lives.
 */
using Controllers.World.Base;
using UnityEngine;

namespace Controllers.Characters.LifeForm
{
    /// <summary>
    /// Simple class that colliders body parts (see colliders on prefab).
    /// </summary>
    public class LifeFormHitableCollider : MonoBehaviour, IHitable
    {
        public BasicLifeForm LinkedLifeForm;
        public float PartCoefficient = 1.0f;

        public void Hit(HitMessage message)
        {
            LinkedLifeForm.Hit(message, PartCoefficient);
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Meat;
        }

        public float GetMaxHp()
        {
            return LinkedLifeForm.GetMaxHp();
        }

        public float GetCurrentHp()
        {
            return LinkedLifeForm.GetCurrentHp();
        }

        public bool NeedShowDamage()
        {
            return IsAlive();
        }

        public void SetMaxHp(float newHp)
        { }

        public void SetCurrentHp(float hp)
        { }

        public bool IsAlive()
        {
            return LinkedLifeForm.IsAlive();
        }
    }
}
