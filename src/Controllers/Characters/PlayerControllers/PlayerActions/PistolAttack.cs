/*
 * Pistol attack: a 0.2-second cycle with its attack callback at 0.02 seconds.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class PistolAttack : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 0.2f;
            _attackMomentTime = 0.02f;
            _currentActionTime = 0;
        }
    }
}
