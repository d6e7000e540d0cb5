// Stand-in of Unity's UnityEngine.Shader for running the game here: a shader found by name, which
// shades nothing.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
