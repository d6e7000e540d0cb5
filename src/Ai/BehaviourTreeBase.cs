/*
 * Owns a tree's root node and gives game code its entry points: ticking through ManualUpdate,
 * adding top-level nodes, resetting them, and building the debug graph from layer 0.
 */
using UnityEngine;

namespace Ai
{
    using BehaviorTree;
    using BehaviorTree.Nodes;
    
    using ThirdParty.GraphVisualizer;
    
    public class BehaviourTreeBase
    {
        private readonly BehaviourTreeRootNode _rootNode;

        public BehaviourTreeBase()
        {
            _rootNode = new BehaviourTreeRootNode(this);
        }

        public void ManualUpdate(float delta)
        {
            // The root's returned status is discarded.
            _rootNode.Tick(delta);
        }

        public void AddToRoot(IBehaviourTreeNode node)
        {
            _rootNode.AddChild(node);
        }

        public void HardResetTree(string nodeName = null)
        {
            _rootNode.ResetTreeState(nodeName);
        }

        public Node GetDebugNode()
        {
            return _rootNode.GetDebugNode(0);
        }
    }
}
