/*
 * Rocket launcher reload: a 3-second action whose attack moment stays at zero.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class RocketLauncherReloadAction : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 3f;
            _currentActionTime = 0;
        }
    }
}
