// Stand-in of Unity's UnityEngine.Camera for running the game here: it keeps its state and draws
// nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
