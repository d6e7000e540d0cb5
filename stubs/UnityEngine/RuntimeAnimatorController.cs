// Stand-in of Unity's UnityEngine.RuntimeAnimatorController for running the game here: a blank
// placeholder controller, with no clips unless it is given some.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}
