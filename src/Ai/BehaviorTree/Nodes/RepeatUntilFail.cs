/*
 * Decorator that ticks its body once per tick until the body fails, reporting Running meanwhile
 * and Success on the tick the body fails.
 */
using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree.Nodes
{
    public class RepeatUntilFail : IBehaviourTreeNode
    {
        private readonly string _name;
        private readonly IBehaviourTreeNode _body;
        
        private Node _node;

        public RepeatUntilFail(string name, IBehaviourTreeNode body)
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
        
        public void ResetState()
        {
            _body.ResetState();
        }
        
        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(RepeatUntilFail)");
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
            
            // Both Success and Running from the body become Running, so a body that completes is
            // simply ticked again next time. This node does not reset the body between runs;
            // composite bodies such as SequenceNode restart from their first child on their own
            // after finishing.
            return childStatus == BehaviourTreeStatus.Failure ? BehaviourTreeStatus.Success : BehaviourTreeStatus.Running;
        }
    }
}
