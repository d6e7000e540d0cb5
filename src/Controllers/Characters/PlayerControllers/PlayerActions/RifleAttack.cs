/*
 * Rifle attack: a 0.1-second cycle with its attack callback at 0.08 seconds.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class RifleAttack : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 0.1f;
            _attackMomentTime = 0.08f;
            _currentActionTime = 0;
        }
    }
}
