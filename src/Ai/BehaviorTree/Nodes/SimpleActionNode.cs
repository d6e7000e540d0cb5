/*
 * Leaf node that runs a parameterless, status-returning function on each tick; unlike ActionNode,
 * the frame delta is ignored and not passed on.
 */
using System;
using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree.Nodes
{
    public class SimpleActionNode : IBehaviourTreeNode
    {
        private readonly string _name;
        private readonly Func<BehaviourTreeStatus> _function;

        private Node _node;

        public SimpleActionNode(
            string name,
            Func<BehaviourTreeStatus> function)
        {
            _name = name;
            _function = function;
        }

        public BehaviourTreeStatus Tick(float delta)
        {
            BehaviourTreeStatus result = _function.Invoke();
            
            // Status is mirrored to the debug node only after GetDebugNode has created it.
            if (_node != null)
            {
                _node.SetState(result);
            }

            return result;
        }
        
        /// <summary>
        /// Nothing to reset; any progress belongs to the function itself.
        /// </summary>
        public void ResetState()
        {
        }

        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(SimpleActionNode)");

            return _node;
        }

        public string GetName()
        {
            return _name;
        }
    }
}
