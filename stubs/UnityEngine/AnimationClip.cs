// Stand-in of Unity's UnityEngine.AnimationClip for running the game here: a blank placeholder
// clip with a name and a length.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
