/*
 * Leaf node that drives a BaseBehaviorState through enter, update and exit across ticks. While
 * _fresh is true the state has not been entered. On such a tick CheckEnterCondition decides
 * whether to proceed, and if it does, Enter runs once and Update runs in the same tick. Exit runs
 * when Update returns anything but Running, or when ResetState interrupts an entered state, so
 * each Enter is paired with one Exit.
 */
using Ai.BehaviorTree.State;
using ThirdParty.GraphVisualizer;
using UnityEngine;

namespace Ai.BehaviorTree.Nodes
{
    public class ActionStateNode : IBehaviourTreeNode
    {
        private readonly string _name;
        private readonly BaseBehaviorState _state;

        private bool _fresh;

        private Node _node;

        public ActionStateNode(string name, BaseBehaviorState state)
        {
            _name = name;
            _state = state;
            _fresh = true;
        }

        public BehaviourTreeStatus Tick(float delta)
        {
            if (_fresh)
            {
                // A result other than Running from the enter check is returned directly, with no
                // Enter or Update; the base class default returns Running and so always proceeds.
                var state = _state.CheckEnterCondition();

                if (state != BehaviourTreeStatus.Running)
                {
                    if (_node != null)
                    {
                        _node.SetState(state);
                    }
                    
                    return state;
                }
                
                _state.Enter();

                _fresh = false;
            }
            
            BehaviourTreeStatus result = _state.Update(delta);
            
            if (_node != null)
            {
                _node.SetState(result);
            }

            if (result != BehaviourTreeStatus.Running)
            {
                _state.Exit();

                _fresh = true;
            }

            return result;
        }
        
        public void ResetState()
        {
            if (_fresh == false)
            {
                _state.Exit();
                _fresh = true;
            }
        }
        
        public string GetName()
        {
            return _name;
        }
        
        public Node GetDebugNode(int layer)
        {
            _node = NodeBasedVisualizer.Instance.CreateNode(layer, _name + "\n" + "(ActionStateNode)");

            return _node;
        }
    }
}
