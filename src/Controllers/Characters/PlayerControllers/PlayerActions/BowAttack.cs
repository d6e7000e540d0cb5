/*
 * Bow attack: a 2.7-second cycle whose attack callback fires once at 2.4 seconds.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class BowAttack : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 2.7f;
            _attackMomentTime = 2.4f;
            _currentActionTime = 0;
        }
    }
}
