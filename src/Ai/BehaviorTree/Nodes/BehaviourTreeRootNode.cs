/*
 * Top of a behaviour tree, owned by a BehaviourTreeBase, that ticks its top-level children in
 * order on each tick. Unlike SequenceNode it keeps no current index, so every tick restarts from
 * the first child. A child returning Running or Failure stops the pass. When a pass ends with
 * anything but Running, the visualizer's active highlights for the owning tree are cleared.
 */
using System.Collections.Generic;
using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree.Nodes
{
    public class BehaviourTreeRootNode : IParentBehaviourTreeNode
    {
        private readonly string _name;
        private readonly List<IBehaviourTreeNode> _childrens = new List<IBehaviourTreeNode>();
        private readonly BehaviourTreeBase _parent;
        
        private Node _node;

        public BehaviourTreeRootNode(BehaviourTreeBase parent)
        {
            _name = "_root";
            _parent = parent;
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
                NodeBasedVisualizer.Instance.ResetActiveNodes(_parent);
            }
            
            // The root reports Success to its caller whatever the children returned; the real
            // result is only shown on the debug node.
            return BehaviourTreeStatus.Success;
        }

        public void ResetState()
        {
        }
        
        public string GetName()
        {
            return _name;
        }

        public void AddChild(IBehaviourTreeNode child)
        {
            _childrens.Add(child);
        }

        /// <summary>
        /// A null name resets every top-level child; otherwise only children whose name matches are
        /// reset, including every duplicate of that name.
        /// </summary>
        public void ResetTreeState(string nodeName = null)
        {
            foreach (var children in _childrens)
            {
                if (nodeName == null || children.GetName() == nodeName)
                {
                    children.ResetState();
                }
            }
            
            NodeBasedVisualizer.Instance.ResetActiveNodes(_parent);
        }
        
        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name);
            
            foreach (var children in _childrens)
            {
                NodeBasedVisualizer.Instance.Connect(_node, children.GetDebugNode(layer + 1));
            }

            return _node;
        }

        private BehaviourTreeStatus TickCurrent(float delta)
        {
            for (int index = 0; index < _childrens.Count; index++)
            {
                BehaviourTreeStatus result = _childrens[index].Tick(delta);

                if (result != BehaviourTreeStatus.Success)
                {
                    return result;
                }
            }

            return BehaviourTreeStatus.Success;
        }
    }
}
