/*
 * Tests typed value arrays: each array is built from a .NET array, passed through a data block and
 * compared with the original. The tests check the type code (PTC) and format code (PFC) chosen for
 * each element type, equality, rejection of untypeable input and bulk conversions that mark failed
 * elements. Hand-made protobuf messages are fed in directly to check the enumerated layout and
 * blocks that cannot be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.dalleria.satmon.messages;
using GALNONIX.Satmon.CoreLib2;
using ProtoBuf;
using Xunit;

namespace CoreLib2.Tests
{
    public class VariantArrayTests
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Each row gives the source array, its expected PTC and PFC and the expected element 1.
        /// The PFC follows element width: byte 4, 16-bit 12, 32-bit 14, 64-bit 16, float 1, double
        /// 2.
        /// </summary>
        public static IEnumerable<object[]> Arrays()
        {
            // array, PTC, PFC, element 1 as a value
            yield return new object[] { new[] { true, false, true, true, false, false, false, true, true }, PTCEnum.PTC_BOOLEAN, 0u, false };
            // Element 1 is the extreme value of each width, so a narrowed or sign-extended round
            // trip would fail the last assert.
            yield return new object[] { new byte[] { 0, 255 }, PTCEnum.PTC_UNSIGNED, 4u, (byte)255 };
            yield return new object[] { new ushort[] { 0, ushort.MaxValue }, PTCEnum.PTC_UNSIGNED, 12u, ushort.MaxValue };
            yield return new object[] { new uint[] { 0, uint.MaxValue }, PTCEnum.PTC_UNSIGNED, 14u, uint.MaxValue };
            yield return new object[] { new ulong[] { 0, ulong.MaxValue }, PTCEnum.PTC_UNSIGNED, 16u, ulong.MaxValue };
            yield return new object[] { new sbyte[] { 0, sbyte.MinValue }, PTCEnum.PTC_SIGNED, 4u, sbyte.MinValue };
            yield return new object[] { new short[] { 0, short.MinValue }, PTCEnum.PTC_SIGNED, 12u, short.MinValue };
            yield return new object[] { new int[] { 0, int.MinValue }, PTCEnum.PTC_SIGNED, 14u, int.MinValue };
            yield return new object[] { new long[] { 0, long.MinValue }, PTCEnum.PTC_SIGNED, 16u, long.MinValue };
            yield return new object[] { new float[] { 0, float.NaN }, PTCEnum.PTC_REAL, 1u, float.NaN };
            yield return new object[] { new double[] { 0, double.MinValue }, PTCEnum.PTC_REAL, 2u, double.MinValue };
            yield return new object[] { new string[] { "", "\u00e9" }, PTCEnum.PTC_CHARSTRING, 0u, "\u00e9" };
            // Times keep whole microseconds: DateTime.MaxValue's ticks are cut down to a multiple
            // of 10, so its last tick digit is lost, while the Epoch survives unchanged.
            yield return new object[] { new DateTime[] { Epoch, DateTime.MaxValue }, PTCEnum.PTC_ABSOLUTETIME, 0x7Fu, Epoch.AddTicks(DateTime.MaxValue.Ticks / 10 * 10 - Epoch.Ticks) };
            // -30 ticks is a whole number of microseconds, so the negative span comes back
            // exactly.
            yield return new object[] { new TimeSpan[] { TimeSpan.Zero, TimeSpan.FromTicks(-30) }, PTCEnum.PTC_RELATIVETIME, 0x7Fu, TimeSpan.FromTicks(-30) };
            yield return new object[] { new[] { BitString.Create(), BitString.One(300) }, PTCEnum.PTC_BITSTRING, 0u, BitString.One(300) };
            yield return new object[] { new OctetString[] { OctetString.Empty, new byte[] { 7 } }, PTCEnum.PTC_OCTETSTRING, 0u, (OctetString)new byte[] { 7 } };
            // Jagged byte and bool arrays become octet strings and bit strings, the same as the
            // dedicated types above.
            yield return new object[] { new byte[][] { new byte[0], new byte[] { 7 } }, PTCEnum.PTC_OCTETSTRING, 0u, (OctetString)new byte[] { 7 } };
            yield return new object[] { new bool[][] { new bool[0], new[] { true } }, PTCEnum.PTC_BITSTRING, 0u, BitString.Create(true) };
            // Boxed ints in an object array are typed from their runtime type, giving the signed
            // 32-bit format 14.
            yield return new object[] { new object[] { 1, -2 }, PTCEnum.PTC_SIGNED, 14u, -2 };
            yield return new object[] { new object[] { "a", "b" }, PTCEnum.PTC_CHARSTRING, 0u, "b" };
        }

        [Theory]
        [MemberData(nameof(Arrays))]
        public void ArraySurvivesDataBlock(object values, PTCEnum ptc, uint pfc, object second)
        {
            VariantArray array = VariantArray.Create(values);

            VariantArray copy = VariantArray.FromDataBlock(array.ToDataBlock());

            // The == operator is asserted directly, with both arrays in the failure message,
            // because it is the equality under test.
            Assert.True(copy == array, copy + " != " + array);
            Assert.Equal(ptc, copy.PTC);
            Assert.Equal(pfc, copy.PFC);
            Assert.Equal(((Array)values).Length, copy.Count);
            Assert.Equal(Variant.Create(second), copy[1]);
        }

        [Fact]
        public void EqualityComparesTypeFormatAndElements()
        {
            VariantArray a = VariantArray.Create(new long[] { 1, 2 });

            Assert.True(a == VariantArray.Create(new long[] { 1, 2 }));
            // Same values with another width (PFC 14 against 16) or another signedness (unsigned
            // against signed) are not equal, and a different length is not equal either.
            Assert.False(a == VariantArray.Create(new int[] { 1, 2 }));
            Assert.False(a == VariantArray.Create(new ulong[] { 1, 2 }));
            Assert.False(a.Equals(VariantArray.Create(new long[] { 1, 3 })));
            Assert.False(VariantArray.Create(new[] { true }) == VariantArray.Create(new[] { true, false }));
        }

        [Fact]
        public void CreateRejectsWhatItCannotType()
        {
            // An empty object array gives no element to take a type from, and mixed element types
            // are rejected with a different exception. Scalars and two-dimensional arrays are
            // refused as non-arrays, and element types without a mapping are not supported.
            Assert.Throws<ArgumentException>(() => VariantArray.Create(new object[0]));
            Assert.Throws<NotImplementedException>(() => VariantArray.Create(new object[] { 1, "a" }));
            Assert.Throws<ArgumentException>(() => VariantArray.Create((object)5));
            Assert.Throws<ArgumentException>(() => VariantArray.Create((object)new int[1, 1]));
            Assert.Throws<NotSupportedException>(() => VariantArray.Create((object)new decimal[1]));
            Assert.Throws<NotSupportedException>(() => VariantArray.Create(new object[] { new Version() }));
            Assert.Throws<NotSupportedException>(() => VariantArray.Create(new object[] { new object() }));
        }

        [Fact]
        public void BulkConversionsMarkWhatFails()
        {
            VariantArray unsigned = VariantArray.Create(new ulong[] { 5, ulong.MaxValue });
            VariantArray strings = VariantArray.Create("1", "b");
            VariantArray bools = VariantArray.Create(new[] { true, false });

            // ToLongArray puts invalidValue where ulong.MaxValue does not fit.
            Assert.Equal(new long[] { 5, -1 }, unsigned.ToLongArray(invalidValue: -1));
            ValuesAndValidity<long> longs = unsigned.TryConvertToLongArray(-1);
            // The Try form puts long.MinValue at the failed position, and its Validity string has
            // one digit per element in order, 1 valid and 0 failed; here that is "10".
            Assert.Equal(new long[] { 5, long.MinValue }, longs.Values);
            Assert.Equal("10", longs.Validity.ToString());
            Assert.Equal("11", VariantArray.Create(new byte[] { 1, 2 }).TryConvertToLongArray().Validity.ToString());
            // Strings do not convert to long, not even "1", yet they pass unchanged through the
            // string conversion.
            Assert.Equal("00", strings.TryConvertToLongArray().Validity.ToString());
            Assert.Equal(new[] { "1", "b" }, strings.TryConvertToStringArray(null).Values);
            Assert.Equal(new[] { 1.0, 0.0 }, bools.ToDoubleArray());
            Assert.Equal(new[] { true, false }, bools.ToBooleanArray());
            Assert.Equal("11", bools.TryConvertToDoubleArray().Validity.ToString());
            // With lossless set, 2.5 cannot become a long, and on the next assert the true flag
            // likewise rejects an int as a time.
            Assert.Equal("0", VariantArray.Create(new[] { 2.5 }).TryConvertToLongArray(lossless: true).Validity.ToString());
            Assert.Equal(new[] { Epoch }, VariantArray.Create(new[] { Epoch }).TryConvertToTimeArray(DateTime.MinValue).Values);
            Assert.Equal("0", VariantArray.Create(new[] { 1 }).TryConvertToTimeArray(DateTime.MinValue, true).Validity.ToString());
            Assert.Equal(new[] { TimeSpan.FromTicks(10) }, VariantArray.Create(new[] { TimeSpan.FromTicks(10) }).ToDurationArray());
            Assert.Equal(new OctetString[] { new byte[] { 1 } }, VariantArray.Create(new[] { new byte[] { 1 } }).ToOctetStringArray());
        }

        [Fact]
        public void EnumeratedItemsTakeWholeBytes()
        {
            // The message is built by hand: PFC 12 means 12 bits per item, and the four data bytes
            // hold two items.
            PUSVariantArrayMessage message = new PUSVariantArrayMessage
            {
                ptc = PTCEnum.ENUMERATED, pfc = 12, data = new byte[] { 0x01, 0x00, 0xBC, 0x0A }
            };

            VariantArray array = VariantArray.FromDataBlock(DataBlock.Create(Serialize(message)));

            Assert.Equal(2, array.Count);
            // Each 12-bit item takes two whole bytes, low byte first, so 0xBC 0x0A reads as 0xABC.
            Assert.Equal(0xABCL, array[1].ToLong());
            Assert.Equal(12u, array[1].PFC);
            // Writing the array back reproduces the original data bytes, so the whole-byte layout
            // holds in both directions.
            Assert.Equal(message.data, array.ToMessageForDebugging().data);
            Assert.Equal(array, VariantArray.FromDataBlock(array.ToDataBlock()));
        }

        /// <summary>
        /// An absolute time with PFC 1 has no reader, while character-string data that ends too
        /// early runs off the end of the stream.
        /// </summary>
        [Theory]
        [InlineData(PTCEnum.PTC_ABSOLUTETIME, 1u, new byte[0], typeof(NotImplementedException))]
        [InlineData(PTCEnum.PTC_CHARSTRING, 0u, new byte[] { 5, 1 }, typeof(EndOfStreamException))]
        public void UnreadableBlocksThrow(PTCEnum ptc, uint pfc, byte[] data, Type exception)
        {
            DataBlock block = DataBlock.Create(Serialize(new PUSVariantArrayMessage { ptc = ptc, pfc = pfc, data = data }));

            Assert.Throws(exception, () => VariantArray.FromDataBlock(block));
        }

        [Fact]
        public void EmptyBlockIsRejected()
        {
            // A data block holding zero bytes decodes to no message and is rejected.
            Assert.Throws<ArgumentException>(() => VariantArray.FromDataBlock(DataBlock.Create(new byte[0])));
        }

        /// <summary>
        /// Serializes the message with protobuf-net so tests can build block contents that
        /// VariantArray.Create would never produce.
        /// </summary>
        private static byte[] Serialize(PUSVariantArrayMessage message)
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, message);
            return stream.ToArray();
        }
    }
}
