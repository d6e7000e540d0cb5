/*
 * Leaf node that hands each tick to a supplied function taking the frame delta and returns
 * whatever status that function yields, so the function itself must track any progress across
 * ticks.
 */
using System;
using ThirdParty.GraphVisualizer;
using UnityEngine;

namespace Ai.BehaviorTree.Nodes
{
    public class ActionNode : IBehaviourTreeNode
    {
        private readonly string _name;
        private readonly Func<float, BehaviourTreeStatus> _function;
        
        private Node _node;

        public ActionNode(
            string name,
            Func<float, BehaviourTreeStatus> function)
        {
            _name = name;
            _function = function;
        }

        public BehaviourTreeStatus Tick(float delta)
        {
            BehaviourTreeStatus result = _function.Invoke(delta);
            
            // _node stays null until GetDebugNode runs, so ticking works without the visualizer.
            if (_node != null)
            {
                _node.SetState(result);
            }
            
            return result;
        }

        /// <summary>
        /// Nothing to reset here; any state lives inside the supplied function.
        /// </summary>
        public void ResetState()
        {
        }

        public string GetName()
        {
            return _name;
        }

        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(ActionNode)");

            return _node;
        }
    }
}
