/*
 * Leaf node that checks a set of boolean predicates each tick and finishes at once, never
 * returning Running.
 */
using System;
using ThirdParty.GraphVisualizer;
using UnityEngine;

namespace Ai.BehaviorTree.Nodes
{
    public class ConditionNode : IBehaviourTreeNode
    {
        private readonly string _name;
        private readonly Func<bool>[] _conditions;

        private Node _node;

        public ConditionNode(string name, params Func<bool>[] conditions)
        {
            _name = name;
            _conditions = conditions;
        }

        public BehaviourTreeStatus Tick(float delta)
        {
            BehaviourTreeStatus currentStatus = DoTick();
            
            if (_node != null)
            {
                _node.SetState(currentStatus);
            }

            return currentStatus;
        }
        
        public void ResetState()
        {
        }

        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(ConditionNode)");
            
            return _node;
        }

        public string GetName()
        {
            return _name;
        }
        
        /// <summary>
        /// Predicates are evaluated in order and short-circuit: the first false one gives Failure
        /// and later ones are not called. For example, conditions {true, false, x} give Failure
        /// without calling x. With no predicates passed, the loop is skipped and the result is
        /// Success.
        /// </summary>
        private BehaviourTreeStatus DoTick()
        {
            for (var index = 0; index < _conditions.Length; index++)
            {
                if (_conditions[index]() == false)
                {
                    return BehaviourTreeStatus.Failure;
                }
            }

            return BehaviourTreeStatus.Success;
        }
    }
}
