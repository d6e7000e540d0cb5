// Stand-in of Unity's UnityEngine.Light for running the game here: it keeps whether it is on and
// its colour and intensity, and lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;
    }
}
