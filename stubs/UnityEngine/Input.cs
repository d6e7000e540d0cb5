// Stand-in of Unity's touch input for running the game here: the fingers on the screen are set
// through SetTouches, as a device would report them; nothing touches on its own.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static Touch[] _touches = new Touch[0];

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch[] touches
        {
            get { return _touches; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        /// <summary>
        /// The fingers on the screen from now on, as the device reports them.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches;
        }
    }
}
