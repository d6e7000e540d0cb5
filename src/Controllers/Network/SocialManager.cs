namespace Controllers.Network
{
    /// <summary>
    /// The social platform's side of the user; the game only holds it.
    /// </summary>
    public class SocialManager
    {
    }
}
