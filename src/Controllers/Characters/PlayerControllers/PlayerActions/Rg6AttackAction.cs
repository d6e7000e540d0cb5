/*
 * Rg6 attack: a 0.5-second cycle with its attack callback at 0.02 seconds.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class Rg6AttackAction : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 0.5f;
            _attackMomentTime = 0.02f;
            _currentActionTime = 0;
        }
    }
}
