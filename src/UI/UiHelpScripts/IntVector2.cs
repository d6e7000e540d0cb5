using System;

namespace UI.UiHelpScripts
{
    /// <summary>
    /// A pair of whole numbers, compared by value, so it can key a dictionary.
    /// </summary>
    public struct IntVector2 : IEquatable<IntVector2>
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(IntVector2 other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is IntVector2 && Equals((IntVector2)obj);
        }

        public override int GetHashCode()
        {
            return x * 73856093 ^ y * 19349663;
        }
    }
}
