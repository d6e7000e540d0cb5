/*
 * Drives a predator through a behaviour tree whose root selector ranks three branches: death
 * first, then attacking the brain's current target, then ordinary life (returning to its zone,
 * idling or wandering). The tree's leaves are the state objects held by `PredatorBrain`, and they
 * share its flags and target with the lambdas built here. `ManualUpdate` must be called each frame
 * to advance the tree. `ReactOnExternalStimul` lets outside code report a target change or death;
 * both cases hard-reset the main branch so the new situation is re-evaluated at once.
 */
using System;
using Ai.BehaviorTree.Nodes;
using Controllers.Characters.LifeForm;

namespace Controllers.Characters.Behaviours.Predator
{
    public class PredatorBehaviour
    {
        private readonly PredatorAnimal _predator;
        private readonly Ai.BehaviourTreeBase _behaviourTree;

        /// <summary>
        /// Brain must be created before the node builders run, because they read Brain's state
        /// objects while building. `_predator` must also be set first, since `GetMainNode` binds
        /// `_predator.HasZone` at construction.
        /// </summary>
        public PredatorBehaviour(PredatorAnimal predator)
        {
            Brain = new PredatorBrain(predator);
            _predator = predator;
            _behaviourTree = new Ai.BehaviourTreeBase();

            var root = new SelectorNode("_mainBehavior",
                GetDeathNode(),
                GetAttackNode(),
                GetMainNode());
            _behaviourTree.AddToRoot(root);
        }

        public PredatorBrain Brain { get; private set; }


        /// <summary>
        /// Only "current_target_changed" and "on_dead" are handled; any other stimulus string is
        /// ignored. A target change is ignored once the predator is dead.
        /// </summary>
        public void ReactOnExternalStimul(string stimulType,
            params object[] dataObjects)
        {
            if (stimulType == "current_target_changed")
            {
                if (_predator.IsAlive())
                {
                    if (Brain.CurrentTarget == null)
                    {
                        // Losing the target nudges Interest by up to ±1. For example, 0.2 can
                        // become 0.9, which skips the idle branch, while 0.6 can fall to 0.1 and
                        // lead to idling.
                        _predator.Stats.Interest += UnityEngine.Random.Range(-1f, 1f);
                    }

                    _behaviourTree.HardResetTree("_mainBehavior");
                }
                return;
            }

            if (stimulType == "on_dead")
            {
                // Clearing the target and zeroing Interest and Worry leaves no stale data for the
                // attack and idle conditions after the tree is reset.
                Brain.CurrentTarget = null;
                _predator.Stats.Interest = 0f;
                _predator.Stats.Worry = 0f;
                _behaviourTree.HardResetTree("_mainBehavior");
                return;
            }
        }

        public void Reset()
        {
            _behaviourTree.HardResetTree(null);
        }

        public void ManualUpdate(float delta)
        {
            _behaviourTree.ManualUpdate(delta);
        }

        

        private Ai.BehaviorTree.IBehaviourTreeNode GetDeathNode()
        {
            var deathNode = new SequenceNode("_deathRoot");
            //Death root
            deathNode.AddChild(new ConditionNode("_isDead", () => !_predator.IsAlive()));
            // The death branch is checked first, so once `IsAlive` is false the dead state
            // overrides any attack or wandering.
            deathNode.AddChild(new ActionStateNode("_deadState", Brain.DeadState));

            return deathNode;
        }

        private Ai.BehaviorTree.IBehaviourTreeNode GetAttackNode()
        {
            // This branch runs only while a target exists. If the target is the player, the
            // predator first switches to the player's runtime navmesh so that it can path outside
            // its own zone.
            var attackNode = new SequenceNode("_attackNode");
            attackNode.AddChild(new ConditionNode("_hasTarget", () => Brain.CurrentTarget != null));
            attackNode.AddChild(new SimpleActionNode("_ifPlayerSwithNavMesh", () =>
            {
                if (Brain.CurrentTarget.Player)
                {
                    _predator.SwitchNavMeshBox(GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.LocalNavMeshBuilder,
                        "RuntimeBake");
                }
                return Ai.BehaviourTreeStatus.Success;
            }));
            
            var attackTarget = new SequenceNode("_attackTarget");
            var moveOrResetSelector = new SelectorNode("_moveOrResetTarget");
            moveOrResetSelector.AddChild(new ActionStateNode("_moveToTarget", Brain.MoveToTargetState));
            // This runs only when moving to the target fails. It drops the target and asks the
            // main branch to return home, then returns Failure so the melee step is skipped and
            // the loop below ends.
            moveOrResetSelector.AddChild(new SimpleActionNode("_resetTarget", () =>
            {
                Brain.CurrentTarget = null;
                Brain.NeedBackToZone = true;
                return Ai.BehaviourTreeStatus.Failure;
            }));
            
            attackTarget.AddChild(moveOrResetSelector);
            attackTarget.AddChild(new ActionStateNode("_meleeAttackState", Brain.MeleeAttack));
            // The chase-and-strike sequence repeats until the target is cleared, either by the
            // reset above or from outside, or until the target dies.
            var loopAttack = new RepeatUntilNode("_attackLoop", attackTarget, () => (Brain.CurrentTarget == null) || !Brain.CurrentTarget.IsAlive());
            //after node
            attackNode.AddChild(new ActionAfterResultNode("_resetNavMesh", loopAttack, () =>
            {
                // After the attack loop ends, this clears the target and movement flags and
                // returns the predator to its own zone navmesh.
                Brain.CurrentTarget = null;
                Brain.IsStuck = false;
                Brain.TargetReached = false;
                _predator.SwitchToSelfZoneNavMeshBox();
            }));

            return attackNode;
        }

        private Ai.BehaviorTree.IBehaviourTreeNode GetMainNode()
        {
            var liveNode = new SelectorNode("_liveNode");
            var backToZoneNode = new SequenceNode("_backToZoneRoot");
            backToZoneNode.AddChild(new ConditionNode("_needBack", () => Brain.NeedBackToZone));
            var backToZone = new SequenceNode("_backToZone");
            backToZone.AddChild(new SimpleActionNode("_findPointInZone", () =>
            {
                if (_predator.SelfZone.GetPointInside(out var point))
                {
                    _predator.MoveToPoint(point);
                    return Ai.BehaviourTreeStatus.Success;
                }
                
                return Ai.BehaviourTreeStatus.Failure;
            }));
            
            backToZone.AddChild(new ActionStateNode("_move", Brain.MoveToPoint));
            // This is the fallback for a predator without a zone. It wanders to a random point
            // instead of looking for a point inside a zone.
            var runAway = new ActionStateNode("_runAway", Brain.WalkToRandomPointState);
            backToZoneNode.AddChild(new ActionAfterResultNode("_resetData", 
                new ConditionSelectorStateNode("_backToZoneOrRunAway", _predator.HasZone, backToZone, runAway), 
                () =>
                {
                    // The flag is cleared whatever the result, so a failed return trip does not
                    // force endless retries.
                    Brain.NeedBackToZone = false;
                }));
            liveNode.AddChild(backToZoneNode);
            var idleNode = new SequenceNode("_idle");
            // Interest below 0.25 means idle; otherwise the final child makes the predator wander.
            // Idling raises Interest and wandering lowers it, so the two take turns.
            idleNode.AddChild(new ConditionNode("_isBored", () => _predator.Stats.Interest < 0.25f));
            idleNode.AddChild(new ActionStateNode("_idleState", Brain.IdleState));
            liveNode.AddChild(idleNode);
            liveNode.AddChild(new ActionStateNode("_randomWalk", Brain.WalkToRandomPointState));
            return liveNode;
        }
    }
}
