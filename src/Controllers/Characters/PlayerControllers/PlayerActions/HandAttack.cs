namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class HandAttack : BasePlayerAction
    {
        /// <summary>
        /// Hides the base property: handlers set here fire once at 1 s, while base OnAttackTime
        /// stays unused.
        /// </summary>
        public new System.Action OnAttackTime;
        private float _attackTime;
        /// <summary>
        /// Never cleared, so the hit fires only once over the life of the object, not once per
        /// cycle.
        /// </summary>
        private bool _attacked;
        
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
            if (!_attacked && _currentActionTime > _attackTime)
            {
                _attacked = true;
                OnAttackTime?.Invoke();
            }
        }
    }
}
