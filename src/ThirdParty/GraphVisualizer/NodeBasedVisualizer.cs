/*
 * Keeps one lazily created shared visualizer that makes debug nodes, links each parent to its
 * children and tracks which nodes carry a state, so one reset clears them all.
 */
using System.Collections.Generic;
using Ai;

namespace ThirdParty.GraphVisualizer
{
    /// <summary>
    /// Plain in-memory graph of behaviour-tree debug nodes; the nodes a tick visited stay active
    /// until their tree resets them.
    /// </summary>
    public class NodeBasedVisualizer
    {
        private static NodeBasedVisualizer _instance;

        private readonly List<Node> _activeNodes = new List<Node>();

        public static NodeBasedVisualizer Instance
        {
            get { return _instance ?? (_instance = new NodeBasedVisualizer()); }
        }

        public Node CreateNode(int layer, string label)
        {
            return new Node(layer, label);
        }

        public void Connect(Node from, Node to)
        {
            from.Children.Add(to);
        }

        public void MarkActive(Node node)
        {
            // Node.SetState calls this on every state it sets, so the check keeps each node listed
            // once however often it is ticked.
            if (_activeNodes.Contains(node) == false)
            {
                _activeNodes.Add(node);
            }
        }

        public void ResetActiveNodes(BehaviourTreeBase tree)
        {
            foreach (var node in _activeNodes)
            {
                node.ResetState();
            }

            _activeNodes.Clear();
        }
    }
}
