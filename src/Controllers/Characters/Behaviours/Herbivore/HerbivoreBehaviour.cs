using Ai.BehaviorTree.Nodes;
using Controllers.Characters.LifeForm;

namespace Controllers.Characters.Behaviours.Herbivore
{
    /// <summary>
    /// Runs one herbivore's behaviour tree. The root selector lists its branches in priority order:
    /// death, then fleeing from its target, then wandering or going home.
    /// </summary>
    public class HerbivoreBehaviour
    {
        private readonly HerbivoreAnimal _herbivore;
        private readonly Ai.BehaviourTreeBase _behaviourTree;

        public HerbivoreBehaviour(HerbivoreAnimal herbivore)
        {
            // Brain is built first because the node builders below read its states.
            Brain = new HerbivoreBrain(herbivore);
            _herbivore = herbivore;
            _behaviourTree = new Ai.BehaviourTreeBase();

            var root = new SelectorNode("_mainBehavior",
                GetDeathNode(),
                GetAvoidNode(),
                GetMainNode());
            _behaviourTree.AddToRoot(root);
        }

        public HerbivoreBrain Brain { get; private set; }

        public void ReactOnExternalStimul(string stimulType, params object[] dataObjects)
        {
            if (stimulType == "current_target_changed")
            {
                if (_herbivore.IsAlive())
                {
                    // Losing the target moves Interest by up to ±1, which varies what the live
                    // branch picks next.
                    if (Brain.CurrentTarget == null)
                    {
                        _herbivore.Stats.Interest += UnityEngine.Random.Range(-1f, 1f);
                    }

                    _behaviourTree.HardResetTree("_mainBehavior");
                }
                return;
            }

            if (stimulType == "on_dead")
            {
                // Clearing the target ends the flight; the hard reset lets the death branch take
                // over straight away.
                Brain.CurrentTarget = null;
                _herbivore.Stats.Interest = 0f;
                _herbivore.Stats.Worry = 0f;
                _behaviourTree.HardResetTree("_mainBehavior");
            }
        }

        /// <summary>
        /// A herbivore back from the pool starts calm, with no target and no pending move.
        /// </summary>
        public void Reset()
        {
            Brain.CurrentTarget = null;
            Brain.IsStuck = false;
            Brain.TargetReached = false;
            Brain.NeedBackToZone = false;
            _behaviourTree.HardResetTree(null);
        }

        public void ManualUpdate(float delta)
        {
            _behaviourTree.ManualUpdate(delta);
        }

        private Ai.BehaviorTree.IBehaviourTreeNode GetDeathNode()
        {
            var deathNode = new SequenceNode("_deathRoot");
            deathNode.AddChild(new ConditionNode("_isDead", () => !_herbivore.IsAlive()));
            deathNode.AddChild(new ActionStateNode("_deadState", Brain.DeadState));
            return deathNode;
        }

        private Ai.BehaviorTree.IBehaviourTreeNode GetAvoidNode()
        {
            var avoidNode = new SequenceNode("_avoidNode");
            avoidNode.AddChild(new ConditionNode("_hasTarget", () => Brain.CurrentTarget != null));

            var avoidOrResetSelector = new SelectorNode("_avoidOrResetTarget");
            avoidOrResetSelector.AddChild(new ActionStateNode("_avoidTarget", Brain.AvoidTargetState));
            // The fallback when the flight finds no way: drop the target and go back home.
            avoidOrResetSelector.AddChild(new SimpleActionNode("_resetTarget", () =>
            {
                Brain.CurrentTarget = null;
                Brain.NeedBackToZone = true;
                return Ai.BehaviourTreeStatus.Failure;
            }));

            avoidNode.AddChild(new ActionAfterResultNode("_resetData", avoidOrResetSelector, () =>
            {
                Brain.IsStuck = false;
                Brain.TargetReached = false;
            }));

            return avoidNode;
        }

        private Ai.BehaviorTree.IBehaviourTreeNode GetMainNode()
        {
            var liveNode = new SelectorNode("_liveNode");
            var backToZoneNode = new SequenceNode("_backToZoneRoot");
            backToZoneNode.AddChild(new ConditionNode("_needBack", () => Brain.NeedBackToZone));
            var backToZone = new SequenceNode("_backToZone");
            backToZone.AddChild(new SimpleActionNode("_findPointInZone", () =>
            {
                if (_herbivore.SelfZone.GetPointInside(out var point))
                {
                    _herbivore.MoveToPoint(point);
                    return Ai.BehaviourTreeStatus.Success;
                }

                return Ai.BehaviourTreeStatus.Failure;
            }));
            backToZone.AddChild(new ActionStateNode("_move", Brain.MoveToPoint));
            var walkAway = new ActionStateNode("_walkAway", Brain.WalkToRandomPointState);
            // Herbivores with a zone walk back to a point inside it, those without one walk at
            // random; NeedBackToZone is cleared afterwards in both cases.
            backToZoneNode.AddChild(new ActionAfterResultNode("_resetBackToZone",
                new ConditionSelectorStateNode("_backToZoneOrWalkAway", _herbivore.HasZone, backToZone, walkAway),
                () =>
                {
                    Brain.NeedBackToZone = false;
                }));
            liveNode.AddChild(backToZoneNode);

            var idleNode = new SequenceNode("_idle");
            // Idling raises Interest and walking lowers it, so the two alternate.
            idleNode.AddChild(new ConditionNode("_isBored", () => _herbivore.Stats.Interest < 0.25f));
            idleNode.AddChild(new ActionStateNode("_idleState", Brain.IdleState));
            liveNode.AddChild(idleNode);
            liveNode.AddChild(new ActionStateNode("_randomWalk", Brain.WalkToRandomPointState));
            return liveNode;
        }
    }
}
