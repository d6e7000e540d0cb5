/*
 * Decorator that retries its body until the body succeeds, reporting Running in the meantime.
 */
using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree.Nodes
{
    public class RepeatUntilSuccess : IBehaviourTreeNode
    {
        private readonly string _name;
        private readonly IBehaviourTreeNode _body;
        
        private Node _node;

        public RepeatUntilSuccess(string name, IBehaviourTreeNode body)
        {
            _name = name;
            _body = body;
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
        /// Reset is passed to the body; this node keeps no attempt count.
        /// </summary>
        public void ResetState()
        {
            _body.ResetState();
        }
        
        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(RepeatUntilSuccess)");
            NodeBasedVisualizer.Instance.Connect(_node, _body.GetDebugNode(layer + 1));

            return _node;
        }

        public string GetName()
        {
            return _name;
        }

        private BehaviourTreeStatus DoTick(float delta)
        {
            BehaviourTreeStatus childStatus = _body.Tick(delta);
            
            // Failure and Running both map to Running, so a failing body is simply ticked again on
            // the next tick with no reset call. Success is returned on the tick the body succeeds,
            // so this node never returns Failure.
            return childStatus == BehaviourTreeStatus.Success ? BehaviourTreeStatus.Success : BehaviourTreeStatus.Running;
        }
    }
}
