/*
 * Branch node that picks one of two children from a predicate and keeps that choice while the
 * chosen child returns Running. The condition is evaluated only when no branch is selected, so it
 * is read once at the start of each run rather than on every tick. Once the chosen child returns a
 * non-Running status, the selection is cleared and the next tick evaluates the condition again.
 */
using System;
using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree.Nodes
{
    public class ConditionSelectorStateNode : IBehaviourTreeNode
    {
        private readonly string _name;
        private readonly Func<bool> _condition;
        private readonly IBehaviourTreeNode _trueNode;
        private readonly IBehaviourTreeNode _falseNode;

        private IBehaviourTreeNode _selectedNode;
        
        private Node _node;

        public ConditionSelectorStateNode(
            string name, 
            Func<bool> condition,
            IBehaviourTreeNode trueNode,
            IBehaviourTreeNode falseNode)
        {
            _name = name;
            _condition = condition;
            _trueNode = trueNode;
            _falseNode = falseNode;
        }
        
        public BehaviourTreeStatus Tick(float delta)
        {
            if (_selectedNode == null)
            {
                SelectNode();
            }

            var treeResult = _selectedNode.Tick(delta);

            if (_node != null)
            {
                _node.SetState(treeResult);
            }
            
            // Example: the condition is true and the true child returns Running twice, then
            // Success. The condition is read on the first of those three ticks and not again until
            // the fourth.
            if (treeResult != BehaviourTreeStatus.Running)
            {
                _selectedNode = null;
            }

            return treeResult;
        }

        /// <summary>
        /// Only the branch currently chosen is reset, and the choice is cleared so the next tick
        /// evaluates the condition afresh; with none chosen, nothing happens.
        /// </summary>
        public void ResetState()
        {
            if (_selectedNode != null)
            {
                _selectedNode.ResetState();
                _selectedNode = null;
            }
        }

        public string GetName()
        {
            return _name;
        }
        
        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(ConditionSelectorStateNode)");
            
            // Both branches are drawn, but only the selected branch is ticked; the other's debug
            // nodes get no state updates until it is chosen.
            NodeBasedVisualizer.Instance.Connect(_node, _trueNode.GetDebugNode(layer + 1));
            NodeBasedVisualizer.Instance.Connect(_node, _falseNode.GetDebugNode(layer + 1));
            
            return _node;
        }
        
        private void SelectNode()
        {
            _selectedNode = _condition() == false ? _falseNode : _trueNode;
        }
    }
}
