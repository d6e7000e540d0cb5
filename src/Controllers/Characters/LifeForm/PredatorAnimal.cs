/*
 * Predator life form whose decisions are made by a PredatorBehaviour brain, fed by outside stimuli
 * such as target changes, hits and death. Each update raises or lowers worry from the target
 * finder and then ticks the behaviour. A hit while alive sets worry to 1 and, if there is no
 * current target, targets the attacker. Attacks deal a random share of the template's attack
 * points.
 */
using Controllers.Characters.Behaviours.Predator;
using Controllers.World.Base;
using Models;
using Models.Items;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.Characters.LifeForm
{
    public class PredatorAnimal : BasicLifeForm
    {
        public PredatorBehaviour Behaviour { get; private set; }
        
        private ItemBase _attackItem;

        protected override void OnInitialize()
        {
            Behaviour = new PredatorBehaviour(this);
            _attackItem = FactoryManager.ItemBasePool.GetItem("simple_attack_item");
        }

        protected override void OnManualUpdate(float delta)
        {
            UpdateWorry(delta);
            Behaviour.ManualUpdate(delta);
        }
        
        protected override void OnHit(HitMessage message)
        {
            if (IsAlive() == false)
            {
                // A dead predator only tells the behaviour and does not strike back.
                Behaviour.ReactOnExternalStimul("on_dead");
                return;
            }
            Stats.Worry = 1;
            if (Behaviour.Brain.CurrentTarget == null)
            {
                SetCurrentTarget(message.Source);
            }
        }

        protected override void OnRestoreFromPool()
        {
            Behaviour.Reset();
        }

        public void MakeDamageToCurrentTarget()
        {
            // Damage is AttackPoints scaled by a random factor from 0.25 to 1.25, so 20 points
            // give 5 to 25 per hit. CurrentTarget must not be null.
            Behaviour.Brain.CurrentTarget.Hitable.Hit(HitMessage.Create(ThisTarget, _attackItem, Random.Range(0.25f, 1.25f) * BasicLifeFormTemplate.AttackPoints));
        }

        protected override void OnReachTarget(bool stuck)
        {
            Behaviour.Brain.IsStuck = stuck;
            Behaviour.Brain.TargetReached = true;
        }
        
        private void UpdateWorry(float deltaTime)
        {
            // While returning to its zone, worry is held at zero and target selection is skipped.
            if (Behaviour.Brain.NeedBackToZone)
            {
                Stats.Worry = 0;
                return;
            }
            // Uses the same thresholds as the dog: +0.2 per second near a target and -0.09
            // otherwise. Above 0.5 it picks the nearest target, and below 0.1 it drops the current
            // one.
            Stats.Worry = Stats.Worry + ((TargetFinder.HasNearTarget == false ? - 0.09f : 0.2f) * deltaTime);
            if (Stats.Worry > 0.5f)
            {
                if (Behaviour.Brain.CurrentTarget == null && TargetFinder.HasNearTarget)
                {
                    SetCurrentTarget(TargetFinder.TargetsBuffer[0]);
                }
            }
            else if (Stats.Worry < 0.1f)
            {
                if (Behaviour.Brain.CurrentTarget != null)
                {
                    SetCurrentTarget(null);
                }
            }
        }

        private void SetCurrentTarget(Target.ImTarget target)
        {
            Behaviour.Brain.CurrentTarget = target;
            Behaviour.ReactOnExternalStimul("current_target_changed");
        }
    }
}
