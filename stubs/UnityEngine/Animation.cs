// Stand-in of Unity's UnityEngine.Animation (the legacy animation component) for running the game
// here: it keeps the clip last played and animates nothing, so that clip stays playing.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private string _playingClip;

        public bool Play(string animation)
        {
            _playingClip = animation;
            return true;
        }

        public bool IsPlaying(string name)
        {
            return _playingClip == name;
        }
    }
}
