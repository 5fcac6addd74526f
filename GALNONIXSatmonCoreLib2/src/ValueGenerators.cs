/*
 * Supplies a fixed list of sample values for tests: both bools, the bounds of every integer type,
 * float and double edge cases including NaN, strings including empty and non-ASCII text, and time
 * and duration extremes. It adds enums over byte, short and int, and empty and non-empty bit
 * strings, octet strings, byte arrays and bool arrays. GenerateAll yields them lazily, always in
 * the same order.
 */
using System;
using System.Collections.Generic;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Single values for the harness: each type Variant.Create takes, with its extremes.
    /// </summary>
    internal static class ValueGenerators
    {
        /// <summary>
        /// The three enums cover the byte, short and int underlying types. Each B member lies high
        /// in its type's range, for example 200 for byte.
        /// </summary>
        private enum ByteEnum : byte { A = 1, B = 200 }

        private enum ShortEnum : short { A = 1, B = 30000 }

        private enum IntEnum { A = 1, B = 2000000000 }

        internal static IEnumerable<object> GenerateAll()
        {
            yield return true;
            yield return false;
            foreach (object value in new object[]
            {
                byte.MinValue, byte.MaxValue, sbyte.MinValue, sbyte.MaxValue,
                ushort.MinValue, ushort.MaxValue, short.MinValue, short.MaxValue,
                uint.MinValue, uint.MaxValue, int.MinValue, int.MaxValue,
                ulong.MinValue, ulong.MaxValue, long.MinValue, long.MaxValue,
                0f, float.MinValue, float.MaxValue, float.NaN, float.NegativeInfinity,
                0d, double.MinValue, double.MaxValue, double.NaN, double.Epsilon,
                "", "text", "\u00e9\u4e2d",
                new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), DateTime.MinValue, DateTime.MaxValue,
                TimeSpan.Zero, TimeSpan.MinValue, TimeSpan.MaxValue,
                ByteEnum.B, ShortEnum.B, IntEnum.A, IntEnum.B,
                BitString.Create(), BitString.Create(true, false, true), BitString.One(16),
                OctetString.Empty, (OctetString)new byte[] { 1, 2, 3 },
                new byte[0], new byte[] { 0xFF, 0 },
                new bool[0], new bool[] { true, true, false, false, true, false, true, false }
            })
            {
                yield return value;
            }
        }
    }
}
