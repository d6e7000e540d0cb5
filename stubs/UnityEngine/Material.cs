// Stand-in of Unity's UnityEngine.Material for running the game here: it keeps its name and colour
// and draws nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }
}
