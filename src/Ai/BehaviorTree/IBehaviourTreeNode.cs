/*
 * Contract for behaviour tree nodes: status-returning tick, reset, name and debug node.
 */
using ThirdParty.GraphVisualizer;

namespace Ai.BehaviorTree
{
    public interface IBehaviourTreeNode
    {
        BehaviourTreeStatus Tick(float delta);

        void ResetState();

        string GetName();

        Node GetDebugNode(int layer);
    }
}
