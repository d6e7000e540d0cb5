// Stand-in of Unity's legacy UnityEngine.ParticleEmitter for running the game here: it keeps whether
// it emits and shows nothing.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }
}
