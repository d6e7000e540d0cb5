/*
 * Pistol reload: a 2-second action whose attack moment stays at zero.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class PistolReload : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 2f;
            _currentActionTime = 0;
        }
    }
}
