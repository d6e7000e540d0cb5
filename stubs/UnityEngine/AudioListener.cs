// Stand-in of Unity's UnityEngine.AudioListener for running the game here: it keeps whether it is on
// and hears nothing.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
