/*
 * Decorator that flips a finished child's status, so Failure becomes Success and Success becomes
 * Failure. Running passes through untouched, so a child still in progress is not cut short.
 */
using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree.Nodes
{
    public class InverterNode : IBehaviourTreeNode
    {
        private string _name;
        private readonly IBehaviourTreeNode _child;
        
        private Node _node;

        public InverterNode(string name, IBehaviourTreeNode child)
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

        /// <summary>
        /// Reset goes straight to the child, since the inverter keeps no state of its own.
        /// </summary>
        public void ResetState()
        {
            _child.ResetState();
        }

        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(InverterNode)");
            NodeBasedVisualizer.Instance.Connect(_node, _child.GetDebugNode(layer + 1));

            return _node;
        }

        public string GetName()
        {
            return _name;
        }

        private BehaviourTreeStatus DoTick(float delta)
        {
            BehaviourTreeStatus result = _child.Tick(delta);
            
            if (result == BehaviourTreeStatus.Running)
            {
                return result;
            }

            // Only Failure maps to Success; every other non-Running status, including Success,
            // maps to Failure.
            return result == BehaviourTreeStatus.Failure ? BehaviourTreeStatus.Success : BehaviourTreeStatus.Failure;
        }
    }
}
