/*
 * Composite that runs its children in order and finishes at the first one that does not succeed.
 * _currentIndex remembers the active child, so a Running child resumes on the next tick without
 * rerunning the ones that already succeeded. Several children can complete within one tick. The
 * index returns to zero once the sequence finishes or is reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ai.BehaviorTree.Nodes
{
    using ThirdParty.GraphVisualizer;
    
    public class SequenceNode : IParentBehaviourTreeNode
    {
        private readonly List<IBehaviourTreeNode> _childrens = new List<IBehaviourTreeNode>();

        private string _name;
        private int _currentIndex;
        private Node _node;

        public SequenceNode(string name, params IBehaviourTreeNode[] childrens)
        {
            _name = name;
            for (var index = 0; index < childrens.Length; index++)
            {
                _childrens.Add(childrens[index]);
            }
        }

        public BehaviourTreeStatus Tick(float delta)
        {
            BehaviourTreeStatus result = TickCurrent(delta);
            
            if (_node != null)
            {
                _node.SetState(result);
            }

            if (result != BehaviourTreeStatus.Running)
            {
                _currentIndex = 0;
            }
            
            return result;
        }
        
        public void AddChild(IBehaviourTreeNode child)
        {
            _childrens.Add(child);
        }
        
        public void ResetState()
        {
            // Only the active child is reset; children before it already returned Success and
            // later ones have not started.
            _childrens[_currentIndex].ResetState();
            _currentIndex = 0;
        }
        
        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(SequenceNode)");

            foreach (var children in _childrens)
            {
                NodeBasedVisualizer.Instance.Connect(_node, children.GetDebugNode(layer + 1));
            }
            
            return _node;
        }
        
        public string GetName()
        {
            return _name;
        }
        
        private BehaviourTreeStatus TickCurrent(float delta)
        {
            while (_currentIndex < _childrens.Count)
            {
                // Example: children return Success, then Running, so the tick returns Running with
                // the index at 1. The next tick resumes at child 1, and if it is last and
                // succeeds, Success is returned and the index goes back to 0.
                BehaviourTreeStatus result = _childrens[_currentIndex].Tick(delta);
                
                if (result != BehaviourTreeStatus.Success)
                {
                    return result;
                }
                
                _currentIndex++;
            }

            return BehaviourTreeStatus.Success;
        }
    }
}
