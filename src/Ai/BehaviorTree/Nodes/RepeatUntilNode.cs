/*
 * Decorator that reruns its body until an external break condition holds at the moment the body
 * finishes a run. The body is ticked on every tick. The break condition is checked only on ticks
 * where the body returns a non-Running status, and otherwise the body's Success or Failure is
 * ignored.
 */
using System;
using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree.Nodes
{
    public class RepeatUntilNode : IBehaviourTreeNode
    {
        private readonly string _name;
        private readonly IBehaviourTreeNode _body;
        private readonly Func<bool> _breakCondition;
        
        private Node _node;

        public RepeatUntilNode(string name, IBehaviourTreeNode body, Func<bool> breakCondition)
        {
            _name = name;
            _body = body;
            _breakCondition = breakCondition;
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
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(RepeatUntilNode)");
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

            // Example: the body returns Failure and the condition is false, so Running is returned
            // and the body runs again. If the body returns Running, the condition is not called at
            // all.
            if (childStatus != BehaviourTreeStatus.Running && _breakCondition())
            {
                return BehaviourTreeStatus.Success;
            }

            return BehaviourTreeStatus.Running;
        }
    }
}
