using System;

namespace SatmonPageEditor.Utils
{
    /// <summary>
    /// Small generic helpers used by the drawing tools.
    /// </summary>
    public static class Algorithms
    {
        /// <summary>
        /// Exchanges the values of a and b.
        /// </summary>
        public static void Swap<T>(ref T a, ref T b)
        {
            T tmp = a;
            a = b;
            b = tmp;
        }

        /// <summary>
        /// Orders the pair so that afterwards a is less than or equal to b.
        /// </summary>
        public static void Sort<T>(ref T a, ref T b) where T : IComparable<T>
        {
            if (a.CompareTo(b) > 0)
            {
                Swap<T>(ref a, ref b);
            }
        }
    }
}
