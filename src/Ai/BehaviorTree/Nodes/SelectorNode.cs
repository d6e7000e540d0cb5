/*
 * Composite that tries its children in order and stops at the first one that does not fail.
 * _currentIndex remembers the active child, so a Running child resumes on the next tick without
 * rerunning earlier ones. Within one tick the selector moves past failing children at once. The
 * index returns to zero whenever the selector finishes or is reset.
 */
using System.Collections.Generic;
using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree.Nodes
{
    public class SelectorNode : IParentBehaviourTreeNode
    {
        private readonly List<IBehaviourTreeNode> _childrens = new List<IBehaviourTreeNode>();

        private string _name;
        private int _currentIndex;
        private Node _node;

        public SelectorNode(string name, params IBehaviourTreeNode[] childrens)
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
            // Only the active child is reset, since earlier children already returned Failure and
            // later ones have not started.
            _childrens[_currentIndex].ResetState();
            _currentIndex = 0;
        }
        
        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(SelectorNode)");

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
                // Example: children return Failure, Running. The tick returns Running with the
                // index at 1, and the next tick resumes at child 1 without rerunning child 0.
                BehaviourTreeStatus result = _childrens[_currentIndex].Tick(delta);
                
                if (result != BehaviourTreeStatus.Failure)
                {
                    return result;
                }
                
                _currentIndex++;
            }

            // Reached only when every child from the current index onward failed, so an empty
            // selector fails at once.
            return BehaviourTreeStatus.Failure;
        }
    }
}
