using UnityEngine;

namespace Tools.FiniteStateMachine
{
    /// <summary>
    /// A finite state machine of one object: one current state at a time. A state joins the
    /// machine, and is initialised, the first time the machine goes to it.
    /// </summary>
    public class FiniteStateMachine
    {
        protected readonly MonoBehaviour _mainObject;

        public FsmBaseState CurrentState { get; private set; }

        public FiniteStateMachine(MonoBehaviour mainObject)
        {
            _mainObject = mainObject;
        }

        /// <summary>
        /// Goes to the machine's first state.
        /// </summary>
        public virtual void Activate()
        {
        }

        /// <summary>
        /// Leaves the current state and enters the given one; a state may go on to another from
        /// its Enter.
        /// </summary>
        public void GoTo(FsmBaseState state)
        {
            if (state.Fsm != this)
            {
                state.Fsm = this;
                state.Initialize();
            }

            if (CurrentState != null)
            {
                CurrentState.Exit();
            }

            CurrentState = state;
            CurrentState.Enter();
        }
    }
}
