// Stand-in of Unity's UnityEngine.LensFlare for running the game here: it keeps whether it is on
// and draws nothing.
namespace UnityEngine
{
    public class LensFlare : Behaviour
    {
    }
}
