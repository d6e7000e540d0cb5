using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree.Nodes
{
    /// <summary>
    /// Swaps Success and Failure and leaves Running as it is, so an inverted child still holds its
    /// parent while it runs.
    /// </summary>
    public class InverterNode : IBehaviourTreeNode
    {
        private string _name;
        private readonly IBehaviourTreeNode _children;
        
        private Node _node;

        public InverterNode(string name, IBehaviourTreeNode children)
        {
            _name = name;

            _children = children;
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
            _children.ResetState();
        }

        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(InverterNode)");
            NodeBasedVisualizer.Instance.Connect(_node, _children.GetDebugNode(layer + 1));

            return _node;
        }

        public string GetName()
        {
            return _name;
        }

        private BehaviourTreeStatus DoTick(float delta)
        {
            BehaviourTreeStatus result = _children.Tick(delta);
            
            if (result == BehaviourTreeStatus.Running)
            {
                return result;
            }

            // A child's Failure becomes Success; any other finished status becomes Failure.
            return result == BehaviourTreeStatus.Failure ? BehaviourTreeStatus.Success : BehaviourTreeStatus.Failure;
        }
    }
}
