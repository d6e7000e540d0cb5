/*
 * Herbivore built on BasicLifeForm that gives ticks and hits to its behaviour. Worry rises 0.25
 * per second while a target is nearby and falls 0.4 per second otherwise, so from 1.0 it drops
 * below 0.1 in 2.25 s. Above 0.5 it adopts the first buffered nearby target with no visibility
 * check; below 0.1 it lets the target go. A hit raises Worry to 1 and targets the attacker if none
 * is set. Every target change sends "current_target_changed" to the behaviour.
 */
using Controllers.Characters.Behaviours.Herbivore;
using Controllers.Target;
using Controllers.World.Base;

namespace Controllers.Characters.LifeForm
{
    /// <summary>
    /// herbivore without hitable animator body.
    /// </summary>
    public class HerbivoreAnimal : BasicLifeForm
    {
        public HerbivoreBehaviour Behaviour { get; private set; }

        protected override void OnInitialize()
        {
            Behaviour = new HerbivoreBehaviour(this);
        }

        protected override void OnManualUpdate(float delta)
        {
            UpdateWorry(delta);
            Behaviour.ManualUpdate(delta);
        }

        protected override void OnHit(HitMessage message)
        {
            if (!IsAlive())
            {
                Behaviour.ReactOnExternalStimul("on_dead");
                return;
            }

            Stats.Worry = 1.0f;

            if (Behaviour.Brain.CurrentTarget == null)
            {
                SetCurrentTarget(message.Source);
            }
        }

        protected override void OnReachTarget(bool stuck)
        {
            Behaviour.Brain.IsStuck = stuck;
            Behaviour.Brain.TargetReached = true;
        }

        protected override void OnRestoreFromPool()
        {
            
            Behaviour.Reset();
        }

        //private
        private void UpdateWorry(float deltaTime)
        {
            Stats.Worry += (TargetFinder.HasNearTarget ? 0.25f : -0.4f) * deltaTime;

            if (Stats.Worry > 0.5f)
            {
                if (Behaviour.Brain.CurrentTarget == null && TargetFinder.HasNearTarget)
                {
                    SetCurrentTarget(TargetFinder.TargetsBuffer[0]);
                }
            }
            else if (Stats.Worry < 0.1f && Behaviour.Brain.CurrentTarget != null)
            {
                SetCurrentTarget(null);
            }
        }

        private void SetCurrentTarget(ImTarget target)
        {
            Behaviour.Brain.CurrentTarget = target;
            Behaviour.ReactOnExternalStimul("current_target_changed");
        }
    }
}
