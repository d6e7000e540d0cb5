/*
 * Two values for the player camera mode: normal and underwater.
 */
namespace Controllers.Characters.PlayerControllers.PlayerCameraModes
{
    public enum PlayerCameraMode
    {
        Normal,
        Underwater
    }
}
