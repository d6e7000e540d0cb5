namespace Tools.FiniteStateMachine
{
    /// <summary>
    /// A state of a FiniteStateMachine; Fsm is set when the machine first goes to it, just before
    /// Initialize.
    /// </summary>
    public class FsmBaseState
    {
        public FiniteStateMachine Fsm { get; internal set; }

        public virtual void Initialize()
        {
        }

        public virtual void Enter()
        {
        }

        /// <summary>
        /// Called by the machine's owner each frame while this is the current state.
        /// </summary>
        public virtual void Update(float delta)
        {
        }

        public virtual void Exit()
        {
        }

        protected void GoTo(FsmBaseState state)
        {
            Fsm.GoTo(state);
        }
    }
}
