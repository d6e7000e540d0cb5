// Stand-in of Unity's UnityEngine.AudioClip for running the game here: a blank placeholder clip.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
