/*
 * Decorator that turns a finished child's status into Success while passing Running through, so a
 * failing subtree never fails its parent. Reset is forwarded to the child, and the debug node
 * shows the converted status, not the child's own.
 */
using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree.Nodes
{
    public class ForceSuccessNode : IBehaviourTreeNode
    {
        private readonly string _name;
        private readonly IBehaviourTreeNode _child;
        
        private Node _node;

        public ForceSuccessNode(string name, IBehaviourTreeNode child)
        {
            _name = name;
            _child = child;
        }

        public BehaviourTreeStatus Tick(float delta)
        {
            BehaviourTreeStatus result = DoTick(delta);
            
            if (_node != null)
            {
                _node.SetState(result);
            }

            return result;
        }
        
        public void ResetState()
        {
            _child.ResetState();
        }

        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(ForceSuccessNode)");
            NodeBasedVisualizer.Instance.Connect(_node, _child.GetDebugNode(layer + 1));
            
            return _node;
        }

        public string GetName()
        {
            return _name;
        }

        private BehaviourTreeStatus DoTick(float delta)
        {
            BehaviourTreeStatus childStatus = _child.Tick(delta);
            
            // Example: Failure becomes Success, Running stays Running, Success stays Success; any
            // other status would also become Success.
            return childStatus == BehaviourTreeStatus.Running ? BehaviourTreeStatus.Running : BehaviourTreeStatus.Success;
        }
    }
}
