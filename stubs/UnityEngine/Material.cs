// Stand-in of Unity's UnityEngine.Material for running the game here: it keeps its name, colour and
// shader values and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Color color { get; set; } = Color.white;

        public Material()
        {
        }

        public Material(Shader shader)
        {
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }
    }
}
