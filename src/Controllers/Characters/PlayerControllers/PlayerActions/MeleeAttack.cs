/*
 * Melee attack: a 0.92-second cycle with its attack callback at 0.458 seconds.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class MeleeAttack : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 0.92f;
            _attackMomentTime = 0.458f;
            _currentActionTime = 0;
        }
    }
}
