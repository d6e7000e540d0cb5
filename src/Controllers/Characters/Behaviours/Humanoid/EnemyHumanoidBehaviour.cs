/*
 * Drives an enemy humanoid through a behaviour tree whose root selector tries death, then attack,
 * then everyday living, taking the first branch that does not fail. The tree's leaf states come
 * from a shared EnemyHumanoidBrain. Both the tree nodes and outside callers change that brain's
 * CurrentTarget, flags and look-at point. Callers tick the tree through ManualUpdate and push
 * events through ReactOnExternalStimul. That method hard-resets the tree so the branch choice is
 * made again from the top.
 */
namespace Controllers.Characters.Behaviours.Humanoid
{
    using System;
    using Ai;
    using Ai.BehaviorTree;
    using Ai.BehaviorTree.Nodes;
    using Controllers.Characters.LifeForm;
    using Controllers.World.LifeFormNavigation;
    using UnityEngine;

    public class EnemyHumanoidBehaviour
    {
        private readonly EnemyHumanoid _humanoid;
        private readonly BehaviourTreeBase _behaviourTree;

        public EnemyHumanoidBehaviour(EnemyHumanoid humanoid)
        {
            Brain = new EnemyHumanoidBrain(humanoid);
            _humanoid = humanoid;
            _behaviourTree = new BehaviourTreeBase();
            _behaviourTree.AddToRoot(new SelectorNode("_mainBehavior", GetDeathNode(),
                GetAttackNode(), GetLiveNode()));
        }

        public EnemyHumanoidBrain Brain { get; private set; }

        /// <summary>
        /// The two stimulus checks are independent ifs, and any other stimulus string is ignored. A
        /// target change while alive nudges Interest by up to 1 either way when the target was
        /// cleared, then restarts the tree so the attack branch is checked again.
        /// </summary>
        public void ReactOnExternalStimul(string stimulType, params object[] dataObjects)
        {
            if (stimulType == "current_target_changed")
            {
                if (_humanoid.IsAlive())
                {
                    if (Brain.CurrentTarget == null)
                    {
                        _humanoid.Stats.Interest += UnityEngine.Random.Range(-1f, 1f);
                    }
                    _behaviourTree.HardResetTree("_mainBehavior");
                }
            }
            if (stimulType == "on_dead")
            {
                // Clears the target and both stats, then restarts the tree so the branch choice is
                // made again from the death check.
                Brain.CurrentTarget = null;
                _humanoid.Stats.Interest = 0f;
                _humanoid.Stats.Worry = 0f;
                _behaviourTree.HardResetTree("_mainBehavior");
            }
        }

        /// <summary>
        /// Clears the brain's target, alert state and movement flags, then hard-resets the whole
        /// tree.
        /// </summary>
        public void Reset()
        {
            Brain.CurrentTarget = null;
            Brain.AlertState = false;
            Brain.IsStuck = false;
            Brain.TargetReached = false;
            _behaviourTree.HardResetTree(null);
        }

        public void ManualUpdate(float delta)
        {
            _behaviourTree.ManualUpdate(delta);
        }

        public IBehaviourTreeNode GetDeathNode()
        {
            // The condition fails while the humanoid is alive, so the root selector moves on to
            // the attack branch.
            var sequence = new SequenceNode("_deathRoot");
            sequence.AddChild(new ConditionNode("_isDead", () => !_humanoid.IsAlive()));
            sequence.AddChild(new ActionStateNode("_deadState", Brain.DeadState));
            return sequence;
        }

        public IBehaviourTreeNode GetAttackNode()
        {
            var attackRoot = new SequenceNode("_attackRoot");
            attackRoot.AddChild(new ConditionNode("_hasTarget",
                () => Brain.CurrentTarget != null));            
            // Tries raising the alert first; the attack sequence runs only when the alert is
            // already on or the alert sequence fails, such as when no AlertSpeakerPoint exists.
            SelectorNode selector = new SelectorNode("_attackOrEnableAlert");
            var alertSequence = new SequenceNode("_enableAlet");
            alertSequence.AddChild(new ConditionNode("_isAlertDisabled",
                () => !_humanoid.Location.IsAlertEnabled()));
            alertSequence.AddChild(new SimpleActionNode("_moveToAlertSpeaker",
                () =>
                {
                    if (_humanoid.Location.TryGetPoints("AlertSpeakerPoint",
                        out var alertPoints, true))
                    {
                        // Only the first alert speaker point is used.
                        NavigationWaypoint point = alertPoints[0];
                        _humanoid.SetCurrentNavigationPoint(point);
                        _humanoid.MoveToPoint(point.CachedTransform.position, true);
                        return BehaviourTreeStatus.Success;
                    }
                    return BehaviourTreeStatus.Failure;
                }));
            alertSequence.AddChild(new ActionStateNode("_move", Brain.RunToPointState));
            alertSequence.AddChild(new SimpleActionNode("_enable",
                () =>
                {
                    // Checked again after the run because the alert may have been enabled
                    // meanwhile; in that case Failure hands control to the attack sequence.
                    if (!_humanoid.Location.IsAlertEnabled())
                    {
                        _humanoid.Location.AlertSpeaker.Use(null);
                        _humanoid.SetCurrentNavigationPoint(null);
                        return BehaviourTreeStatus.Success;
                    }
                    return BehaviourTreeStatus.Failure;
                }));
            selector.AddChild(alertSequence);
            var attackSequence = new SequenceNode("_attack");
            attackSequence.AddChild(new SimpleActionNode("_ifPlayerSwithNavMesh", () =>
            {
                
                // For a player target the humanoid moves onto the player's runtime-baked navmesh
                // box; this step always succeeds.
                if (Brain.CurrentTarget.Player)
                {
                    _humanoid.SwitchNavMeshBox(GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.LocalNavMeshBuilder, "RuntimeBake");
                }                
                return BehaviourTreeStatus.Success;
            }));
            var attackLoopBody = new SequenceNode("_attackLoopBody");
            attackLoopBody.AddChild(new ActionStateNode("_moveToTarget", Brain.MoveToShootPositionState));
            attackLoopBody.AddChild(new ActionStateNode("_attack", Brain.AttackState));
            // The loop repeats moving to a shooting position and attacking until the target is
            // null or not alive; the given callback then clears the target and switches back to
            // the self-zone navmesh box.
            attackSequence.AddChild(new ActionAfterResultNode("_resetData",
                new RepeatUntilNode("_attackLoop", attackLoopBody,
                    () => Brain.CurrentTarget == null || !Brain.CurrentTarget.IsAlive()),
                () =>
                {
                    Brain.CurrentTarget = null;                    
                    _humanoid.SwitchToSelfZoneNavMeshBox();
                }));
            selector.AddChild(attackSequence);
            attackRoot.AddChild(selector);
            return attackRoot;
        }

        public IBehaviourTreeNode GetLiveNode()
        {
            var liveNode = new SelectorNode("_liveNode");

            var idleSequence = new SequenceNode("_idle");
            // Interest below 0.25 sends the humanoid to idle before anything else.
            idleSequence.AddChild(new ConditionNode("_isBored", () => _humanoid.Stats.Interest < 0.25f));
            idleSequence.AddChild(new ActionStateNode("_idleState", Brain.IdleState));
            liveNode.AddChild(idleSequence);
            var restNearCampfireSequence = new SequenceNode("_restNearCampfire");

            restNearCampfireSequence.AddChild(new SimpleActionNode("_checkIfNeedRest", () =>
            {
                // The roll gives 0 to 99, so each attempt has a 15 in 100 chance; a failed roll or
                // no CampfirePoint makes this sequence fail, and the selector falls through to
                // patrol.
                if (UnityEngine.Random.Range(0, 100) < 15)
                {
                    if (_humanoid.Location.TryGetPoints("CampfirePoint", out var points, true))
                    {
                        NavigationWaypoint navPoint = points[UnityEngine.Random.Range(0, points.Count)];
                        _humanoid.SetCurrentNavigationPoint(navPoint);
                        _humanoid.MoveToPoint(navPoint.CachedTransform.position, true);
                        // Records the waypoint's TargetTransform position, separate from the spot
                        // walked to, in the brain's LookAtPoint before the look and rest steps
                        // run.
                        Brain.LookAtPoint = navPoint.TargetTransform.position;
                        return BehaviourTreeStatus.Success;
                    }
                    return BehaviourTreeStatus.Failure;
                }
                return BehaviourTreeStatus.Failure;
            }));
            restNearCampfireSequence.AddChild(new ActionStateNode("_moveToPoint", Brain.MoveToPointState));
            restNearCampfireSequence.AddChild(new ActionStateNode("_lookAtTarget", Brain.LookAtPointState));
            restNearCampfireSequence.AddChild(new ActionStateNode("_rest", Brain.SitRestState));
            liveNode.AddChild(restNearCampfireSequence);

            // This is the last child and has no condition, so patrol is the fallback when neither
            // idling nor resting is chosen.
            liveNode.AddChild(new ActionStateNode("_patrol", Brain.PatrolState));
            return liveNode;
        }
    }
}
