/*
 * Wraps one child node and runs a callback each time the child finishes, passing the child's
 * status upward unchanged. Tick forwards delta to the child. Once GetDebugNode has created the
 * debug node, Tick also mirrors the status onto it. The callback fires on any status other than
 * Running.
 */
using System;
using ThirdParty.GraphVisualizer;
using UnityEngine;

namespace Ai.BehaviorTree.Nodes
{
    public class ActionAfterResultNode : IBehaviourTreeNode
    {
        private readonly string _name;
        private readonly IBehaviourTreeNode _resultNode;
        private readonly Action _action;

        private Node _node;

        public ActionAfterResultNode(
            string name,
            IBehaviourTreeNode resultNode, 
            Action actoin)
        {
            _name = name;
            _resultNode = resultNode;
            _action = actoin;
        }
        
        public BehaviourTreeStatus Tick(float delta)
        {
            BehaviourTreeStatus treeResult = _resultNode.Tick(delta);

            if (_node != null)
            {
                _node.SetState(treeResult);
            }

            if (treeResult != BehaviourTreeStatus.Running)
            {
                _action.Invoke();
            }

            return treeResult;
        }

        public void ResetState()
        {
            // The callback also runs on every reset, before the child is reset, even if the child
            // never started.
            _action.Invoke();
            
            _resultNode.ResetState();
        }

        public string GetName()
        {
            return _name;
        }
        
        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(ActionAfterResultNode)");
            NodeBasedVisualizer.Instance.Connect(_node, _resultNode.GetDebugNode(layer + 1));
            
            return _node;
        }
    }
}
