using System.Collections.Generic;
using Ai;

namespace ThirdParty.GraphVisualizer
{
    /// <summary>
    /// One node of the debug graph: its layer, its label, the nodes it leads to and the last state
    /// a tick gave it.
    /// </summary>
    public class Node
    {
        public int Layer { get; private set; }
        public string Label { get; private set; }
        public BehaviourTreeStatus? State { get; private set; }
        public List<Node> Children { get; private set; }

        public Node(int layer, string label)
        {
            Layer = layer;
            Label = label;
            Children = new List<Node>();
        }

        public void SetState(BehaviourTreeStatus state)
        {
            State = state;
            NodeBasedVisualizer.Instance.MarkActive(this);
        }

        public void ResetState()
        {
            State = null;
        }
    }
}
