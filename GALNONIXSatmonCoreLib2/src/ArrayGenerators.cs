using System;
using System.Collections.Generic;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Arrays for the harness: one of each element type VariantArray.Create takes, with the
    /// extremes of each type, and the same elements again as object arrays.
    /// </summary>
    internal static class ArrayGenerators
    {
        internal static IEnumerable<object> GenerateTypedArrays()
        {
            yield return new bool[] { true, false, true, true, false, false, false, true, true };
            yield return new byte[] { 0, 1, 127, 128, byte.MaxValue };
            yield return new ushort[] { 0, 1, 32768, ushort.MaxValue };
            yield return new uint[] { 0, 1, 0x80000000u, uint.MaxValue };
            yield return new ulong[] { 0, 1, 0x8000000000000000ul, ulong.MaxValue };
            yield return new sbyte[] { 0, -1, sbyte.MinValue, sbyte.MaxValue };
            yield return new short[] { 0, -1, short.MinValue, short.MaxValue };
            yield return new int[] { 0, -1, int.MinValue, int.MaxValue };
            yield return new long[] { 0, -1, long.MinValue, long.MaxValue };
            yield return new float[] { 0f, -1.5f, float.MinValue, float.MaxValue, float.NaN, float.PositiveInfinity };
            yield return new double[] { 0d, -1.5d, double.MinValue, double.MaxValue, double.NaN, double.Epsilon };
            yield return new string[] { "", "a", "\u00e9\u4e2d", new string('x', 300) };
            yield return new DateTime[] { new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(1969, 12, 31, 23, 59, 59, 999, DateTimeKind.Utc), new DateTime(2020, 2, 29, 12, 0, 0, DateTimeKind.Utc), DateTime.MaxValue };
            yield return new TimeSpan[] { TimeSpan.Zero, TimeSpan.FromMilliseconds(-1.5), TimeSpan.FromDays(3650) };
            yield return new BitString[] { BitString.Create(), BitString.Create(true, false, true), BitString.One(8), BitString.Zero(17) };
            yield return new OctetString[] { OctetString.Empty, new byte[] { 1, 2, 3 }, new byte[200] };
            yield return new byte[][] { new byte[0], new byte[] { 0xFF } };
            yield return new bool[][] { new bool[0], new bool[] { true, false, true, false, true, false, true, false, true } };
        }

        /// <summary>
        /// Each typed array again as an object[] of the same elements; the elements of one array
        /// share a type, as Create(Object[]) requires.
        /// </summary>
        internal static IEnumerable<object> GenerateObjectArrays()
        {
            foreach (object typed in GenerateTypedArrays())
            {
                Array array = (Array)typed;
                object[] values = new object[array.Length];
                array.CopyTo(values, 0);
                yield return values;
            }
        }
    }
}
