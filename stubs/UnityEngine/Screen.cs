// Stand-in of Unity's UnityEngine.Screen for running the game here: a fixed phone-sized screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }
}
