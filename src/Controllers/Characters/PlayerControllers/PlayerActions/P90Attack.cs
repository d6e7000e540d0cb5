/*
 * P90 attack: a 0.07-second cycle with its attack callback at 0.05 seconds.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class P90Attack : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 0.07f;
            _attackMomentTime = 0.05f;
            _currentActionTime = 0;
        }
    }
}
