namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class HandAttack : BasePlayerAction
    {
        /// <summary>
        /// Hides the base property: handlers set here fire at 1 s into each cycle, while base
        /// OnAttackTime stays unused.
        /// </summary>
        public new System.Action OnAttackTime;
        private float _attackTime;
        
        public override void Init()
        {
            base.Init();
            _actionTime = 1.3f;
            _attackTime = 1f;
            _currentActionTime = 0;
        }

        public override void ManualUpdate(float deltaTime)
        {
            base.ManualUpdate(deltaTime);
            // The base clears AttackOccuredInCurrentCycle as each cycle starts, so every cycle
            // lands its hit.
            if (!AttackOccuredInCurrentCycle && _currentActionTime > _attackTime)
            {
                AttackOccuredInCurrentCycle = true;
                OnAttackTime?.Invoke();
            }
        }
    }
}
