/*
 * Base lifecycle for states driven by ActionStateNode: by default entry is allowed and Update
 * returns Failure, so a state that overrides neither enters and exits within one tick.
 */
namespace Ai.BehaviorTree.State
{
    public class BaseBehaviorState
    {
        public BaseBehaviorState()
        {
        }

        public virtual BehaviourTreeStatus CheckEnterCondition()
        {
            return BehaviourTreeStatus.Running;
        }
        
        public virtual void Enter()
        {
        }

        public virtual BehaviourTreeStatus Update(float deltaTime)
        {
            return BehaviourTreeStatus.Failure;
        }
        
        public virtual void Exit()
        {
        }
    }
}
