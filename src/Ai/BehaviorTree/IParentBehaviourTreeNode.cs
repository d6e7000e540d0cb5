/*
 * A tree node that also accepts child nodes, one at a time.
 */
namespace Ai.BehaviorTree
{
    public interface IParentBehaviourTreeNode : IBehaviourTreeNode
    {
        void AddChild(IBehaviourTreeNode child);
    }
}
