/*
 * Shotgun attack: a 0.5-second cycle with its attack callback at 0.05 seconds.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class ShotgunAttack : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 0.5f;
            _attackMomentTime = 0.05f;
            _currentActionTime = 0;
        }
    }
}
