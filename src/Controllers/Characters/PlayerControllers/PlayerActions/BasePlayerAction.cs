/*
 * Timed player action with an optional attack moment. ManualUpdate advances the clock and fires
 * OnAttackTime once per cycle at _attackMomentTime. At _actionTime it marks the action done,
 * raises OnActionEnded, and restarts when Cyclic is set. Init leaves the action done, so nothing
 * runs until Reset is called.
 */
using System;

namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class BasePlayerAction
    {
        protected float _actionTime;
        protected float _attackMomentTime;
        public Action OnAttackTime { get; set; }
        protected float _currentActionTime;
        public bool AttackOccuredInCurrentCycle { get; protected set; }
        public bool IsDone { get; protected set; }
        public bool Cyclic { get; set; }
        
        public Action OnActionEnded { get; set; }

        public virtual void Init()
        {
            IsDone = true;
            Cyclic = true;
            AttackOccuredInCurrentCycle = false;
        }

        public void Reset()
        {
            AttackOccuredInCurrentCycle = false;
            _currentActionTime = 0f;
            IsDone = false;
        }

        public virtual void ManualUpdate(float deltaTime)
        {
            if (IsDone)
            {
                return;
            }
            _currentActionTime += deltaTime;
            if (_currentActionTime >= _actionTime)
            {
                IsDone = true;
            }
            // This runs after IsDone is set, so on a frame that crosses both times the attack
            // fires before OnActionEnded. Subclasses that leave _attackMomentTime at 0 fire on
            // their first update.
            if (OnAttackTime != null && AttackOccuredInCurrentCycle == false && _currentActionTime >= _attackMomentTime)
            {
                AttackOccuredInCurrentCycle = true;
                OnAttackTime();
            }
            if (IsDone)
            {
                OnActionEnded?.Invoke();

                if (Cyclic)
                {
                    // Reset drops any overshoot: time goes back to 0, not to the excess.
                    Reset();
                }

            }
        }

        private void Destroy()
        {
            if (IsDone == false && _currentActionTime > 0 && Cyclic)
            {
                Reset();
            }

            SelfDestroy(this);
        }

        private void SelfDestroy(BasePlayerAction basePlayerAction)
        {
            basePlayerAction.OnActionEnded = null;
            basePlayerAction.OnAttackTime = null;
            basePlayerAction = null;
        }
    }
}
