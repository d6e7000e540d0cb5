// Stand-in of Unity's UnityEngine.LineRenderer for running the game here: it keeps its points,
// colours and widths and draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private readonly Vector3[] _positions = new Vector3[2];

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }
    }
}
