/*
 * Exercises the Variant value type from end to end. Create is run on each supported CLR value and
 * checked for the type code, format code and bit width it assigns. Each value then takes a real
 * wire round trip through its protobuf message via ThroughBytes. The Try and To conversions, the
 * rejection of bad input, and the BitString and Pattern helpers are tested as well. The Values
 * table feeds two theories, so a row added there is checked both on creation and after
 * serialization; the first test runs the console program and pins its exact output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using com.dalleria.satmon.messages;
using GALNONIX.Satmon.CoreLib2;
using ProtoBuf;
using Xunit;

namespace CoreLib2.Tests
{
    public class VariantTests
    {
        /// <summary>
        /// The enum rows in Values expect PTC_ENUMERATED, a PFC equal to the underlying width (8
        /// here, 32 for IntEnum), and ToObject returning the unsigned number: byte 200 here, uint
        /// 2000000000 for IntEnum.
        /// </summary>
        public enum ByteEnum : byte { A = 1, B = 200 }
        public enum IntEnum { A = 1, B = 2000000000 }

        /// <summary>
        /// Zero point for absolute times: a Values row goes ten ticks before it to cover a negative
        /// offset, and ZeroTimesAndRawTimesSurvive uses it as the zero time that must not be lost.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void HarnessPrintsOnlyTheBitString()
        {
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            // Console output is process-wide, so the finally block restores it even if Main
            // throws; otherwise later writes would land in this StringWriter.
            Console.SetOut(output);
            try
            {
                Program.Main(new string[0]);
            }
            finally
            {
                Console.SetOut(original);
            }

            // The exact match means Main may write nothing but "101" and one newline.
            Assert.Equal("101" + Environment.NewLine, output.ToString());
        }

        /// <summary>
        /// Each row feeds both CreateTakesEachKindOfValue and ValueSurvivesProtobufMessage, so
        /// every expected code here must hold before and after serialization.
        /// </summary>
        public static IEnumerable<object[]> Values()
        {
            // value, PTC, PFC, ToObject(), Bits
            yield return new object[] { true, PTCEnum.PTC_BOOLEAN, 0u, true, 1u };
            // Unsigned and signed integers share one format-code ladder by width: 8 bits gives 4,
            // 16 gives 12, 32 gives 14 and 64 gives 16.
            yield return new object[] { (byte)200, PTCEnum.PTC_UNSIGNED, 4u, (byte)200, 8u };
            yield return new object[] { (ushort)40000, PTCEnum.PTC_UNSIGNED, 12u, (ushort)40000, 16u };
            yield return new object[] { uint.MaxValue, PTCEnum.PTC_UNSIGNED, 14u, uint.MaxValue, 32u };
            yield return new object[] { ulong.MaxValue, PTCEnum.PTC_UNSIGNED, 16u, ulong.MaxValue, 64u };
            yield return new object[] { (sbyte)-100, PTCEnum.PTC_SIGNED, 4u, (sbyte)-100, 8u };
            yield return new object[] { short.MinValue, PTCEnum.PTC_SIGNED, 12u, short.MinValue, 16u };
            yield return new object[] { int.MinValue, PTCEnum.PTC_SIGNED, 14u, int.MinValue, 32u };
            yield return new object[] { long.MinValue, PTCEnum.PTC_SIGNED, 16u, long.MinValue, 64u };
            // Reals use PFC 1 for a 32-bit float and 2 for a 64-bit double; the round trip
            // compares with ==, so the NaN row passes only if Variant treats NaN as equal to
            // itself.
            yield return new object[] { 1.5f, PTCEnum.PTC_REAL, 1u, 1.5f, 32u };
            yield return new object[] { double.NaN, PTCEnum.PTC_REAL, 2u, double.NaN, 64u };
            // Character strings have PFC 0 and 8 bits per character: "abc" gives 3 × 8 = 24.
            yield return new object[] { "abc", PTCEnum.PTC_CHARSTRING, 0u, "abc", 24u };
            // Both time kinds use PFC 0x7F and 64 bits; the negative tick offsets check that
            // values before the zero point keep their sign.
            yield return new object[] { Epoch.AddTicks(-10), PTCEnum.PTC_ABSOLUTETIME, 0x7Fu, Epoch.AddTicks(-10), 64u };
            yield return new object[] { TimeSpan.FromTicks(-20), PTCEnum.PTC_RELATIVETIME, 0x7Fu, TimeSpan.FromTicks(-20), 64u };
            yield return new object[] { ByteEnum.B, PTCEnum.PTC_ENUMERATED, 8u, (byte)200, 8u };
            yield return new object[] { IntEnum.B, PTCEnum.PTC_ENUMERATED, 32u, 2000000000u, 32u };
            // A bit string carries its length both as PFC and as Bits (3 here); the bool[] row
            // below turns into the same kind.
            yield return new object[] { BitString.Create(true, false, true), PTCEnum.PTC_BITSTRING, 3u, BitString.Create(true, false, true), 3u };
            // Octet strings have PFC 0 and 8 bits per byte; the next row shows that a plain byte[]
            // is taken as an OctetString.
            yield return new object[] { (OctetString)new byte[] { 1, 2 }, PTCEnum.PTC_OCTETSTRING, 0u, (OctetString)new byte[] { 1, 2 }, 16u };
            yield return new object[] { new byte[] { 1, 2 }, PTCEnum.PTC_OCTETSTRING, 0u, (OctetString)new byte[] { 1, 2 }, 16u };
            yield return new object[] { new[] { true, true }, PTCEnum.PTC_BITSTRING, 2u, BitString.Create(true, true), 2u };
        }

        [Theory]
        [MemberData(nameof(Values))]
        public void CreateTakesEachKindOfValue(object value, PTCEnum ptc, uint pfc, object asObject, uint bits)
        {
            Variant v = Variant.Create(value);

            Assert.Equal(ptc, v.PTC);
            Assert.Equal(pfc, v.PFC);
            Assert.Equal(asObject, v.ToObject());
            Assert.Equal(bits, v.Bits);
        }

        [Theory]
        [MemberData(nameof(Values))]
        public void ValueSurvivesProtobufMessage(object value, PTCEnum ptc, uint pfc, object asObject, uint bits)
        {
            Variant original = Variant.Create(value);

            // ThroughBytes serializes to bytes and back, so only what the message really writes
            // survives, not fields set only in memory.
            Variant copy = Variant.FromMessage(ThroughBytes(original.ToMessage()));

            // Uses Variant's == operator; on failure the message shows both values in their string
            // form.
            Assert.True(copy == original, copy + " != " + original);
            Assert.Equal(ptc, copy.PTC);
            Assert.Equal(pfc, copy.PFC);
            Assert.Equal(asObject, copy.ToObject());
            Assert.Equal(bits, copy.Bits);
        }

        [Theory]
        [InlineData(PUSVariantMessage.SingletonValueEnum.absent, "absent")]
        [InlineData(PUSVariantMessage.SingletonValueEnum.missing, "missing")]
        [InlineData(PUSVariantMessage.SingletonValueEnum.@null, "null")]
        public void SingletonsSurviveProtobufMessage(PUSVariantMessage.SingletonValueEnum singleton, string text)
        {
            // The message also carries a signed value, so the singleton field has to take
            // precedence over it.
            Variant v = Variant.FromMessage(new PUSVariantMessage { ptc = 4, signed_value = 7, singleton_value = singleton });

            Variant copy = Variant.FromMessage(ThroughBytes(v.ToMessage()));

            // Same instance, not merely an equal one: FromMessage returns one shared object for
            // each singleton kind.
            Assert.Same(v, copy);
            Assert.Equal(text, ((object)copy).ToString());
            // PFC reports the numeric value of the singleton enum.
            Assert.Equal((uint)singleton, copy.PFC);
            Assert.Null(copy.ToObject());
        }

        /// <summary>
        /// Zero values must stay present: time, duration and real are told from absence by the
        /// presence flag alone.
        /// </summary>
        [Theory]
        [InlineData(9u, 0x7Fu)]
        [InlineData(10u, 0x7Fu)]
        public void ZeroTimesAndRawTimesSurvive(uint ptc, uint pfc)
        {
            // 9 and 10 are the PTC numbers of absolute and relative time (see the cast below);
            // Epoch and TimeSpan.Zero are their zero values.
            Variant time = Variant.Create(ptc == 9u ? (object)Epoch : TimeSpan.Zero);
            // Both time byte fields hold {1, 2}; whichever matches ptc must come back from
            // ToOctetString as those raw bytes, while PTC stays a time type.
            Variant raw = Variant.FromMessage(new PUSVariantMessage
            {
                ptc = ptc, pfc = pfc, absolutetime_value = new byte[] { 1, 2 }, relativetime_value = new byte[] { 1, 2 }
            });

            Assert.Equal(time, Variant.FromMessage(ThroughBytes(time.ToMessage())));
            Assert.Equal(raw, Variant.FromMessage(ThroughBytes(raw.ToMessage())));
            Assert.Equal((PTCEnum)ptc, raw.PTC);
            Assert.Equal((OctetString)new byte[] { 1, 2 }, raw.ToOctetString());
        }

        [Fact]
        public void DefaultFormatCodesAreLeftOutAndRestored()
        {
            // A long gets PFC 16 (see Values), and that default is left out of the message.
            Assert.False(Variant.Create(20L).ToMessage().pfcSpecified);
            // An explicit PFC 0 on a signed value means 4 bits; after the round trip it must not
            // fall back to the 64-bit default.
            Variant fourBits = Variant.FromMessage(new PUSVariantMessage { ptc = 4, pfc = 0, signed_value = -3 });
            Assert.Equal(4u, Variant.FromMessage(ThroughBytes(fourBits.ToMessage())).Bits);
            // The 8-bit length of a BitString must also come back from the message.
            Assert.Equal(8u, Variant.FromMessage(ThroughBytes(Variant.Create(BitString.One(8)).ToMessage())).Bits);
        }

        [Fact]
        public void MessageWithoutValueIsRejected()
        {
            // Three ways to fail: a message emptied by a wire trip, the unknown PTC 99, and a
            // singleton value outside the enum.
            Assert.Throws<ArgumentException>(() => Variant.FromMessage(ThroughBytes(new PUSVariantMessage())));
            Assert.Throws<ArgumentException>(() => Variant.FromMessage(new PUSVariantMessage { ptc = 99 }));
            Assert.Throws<ArgumentException>(() => Variant.FromMessage(
                new PUSVariantMessage { singleton_value = (PUSVariantMessage.SingletonValueEnum)7 }));
        }

        /// <summary>
        /// Folds a Try result into one object, either the value or the string "invalid", so
        /// Conversions rows compare success and failure with one Assert.Equal.
        /// </summary>
        private static object Try<T>(bool ok, T result)
        {
            return ok ? (object)result : "invalid";
        }

        /// <summary>
        /// Each row gives an input value, the conversion to apply and the expected result. 2.5 to
        /// long with lossless gives the default -1, and without it truncates to 2. uint.MaxValue
        /// fits a long, but ulong.MaxValue and NaN do not.
        /// </summary>
        public static IEnumerable<object[]> Conversions()
        {
            yield return new object[] { 2.5, (Func<Variant, object>)(v => v.ToLong(-1, lossless: true)), -1L };
            yield return new object[] { 2.5, (Func<Variant, object>)(v => v.ToLong(-1, lossless: false)), 2L };
            yield return new object[] { double.NaN, (Func<Variant, object>)(v => Try(v.TryConvertToLong(out long r), r)), "invalid" };
            yield return new object[] { ulong.MaxValue, (Func<Variant, object>)(v => Try(v.TryConvertToLong(out long r), r)), "invalid" };
            yield return new object[] { uint.MaxValue, (Func<Variant, object>)(v => Try(v.TryConvertToLong(out long r), r)), 4294967295L };
            // 2^53 + 1 = 9007199254740993 has no exact double: the lossless request fails and the
            // plain one rounds to 9007199254740992.
            yield return new object[] { (1L << 53) + 1, (Func<Variant, object>)(v => Try(v.TryConvertToDouble(out double r, true), r)), "invalid" };
            yield return new object[] { (1L << 53) + 1, (Func<Variant, object>)(v => Try(v.TryConvertToDouble(out double r), r)), 9007199254740992.0 };
            yield return new object[] { true, (Func<Variant, object>)(v => v.ToDouble()), 1.0 };
            // A non-zero number converts to true and zero to false. With the second argument true,
            // the int 0 is rejected, yet the same flag still lets -42 become "-42".
            yield return new object[] { 0, (Func<Variant, object>)(v => Try(v.TryConvertToBoolean(out bool r), r)), false };
            yield return new object[] { 7UL, (Func<Variant, object>)(v => v.ToBoolean()), true };
            yield return new object[] { 1.0, (Func<Variant, object>)(v => v.ToBoolean()), true };
            yield return new object[] { 0, (Func<Variant, object>)(v => Try(v.TryConvertToBoolean(out bool r, true), r)), "invalid" };
            yield return new object[] { -42, (Func<Variant, object>)(v => Try(v.TryConvertToString(out string r, true), r)), "-42" };
            yield return new object[] { "x", (Func<Variant, object>)(v => Try(v.TryConvertToString(out string r), r)), "x" };
            yield return new object[] { "x", (Func<Variant, object>)(v => Try(v.TryConvertToLong(out long r), r)), "invalid" };
            yield return new object[] { Epoch, (Func<Variant, object>)(v => Try(v.TryConvertToTime(out DateTime r, true), r)), Epoch };
            // An int is neither a time nor an octet string, even though numeric conversions accept
            // it.
            yield return new object[] { 5, (Func<Variant, object>)(v => Try(v.TryConvertToTime(out DateTime r), r)), "invalid" };
            yield return new object[] { TimeSpan.FromSeconds(3), (Func<Variant, object>)(v => Try(v.TryConvertToDuration(out TimeSpan r), r)), TimeSpan.FromSeconds(3) };
            // With an empty format string a duration prints as hours:minutes:seconds.
            yield return new object[] { TimeSpan.FromSeconds(3), (Func<Variant, object>)(v => v.ToString("", false)), "00:00:03" };
            yield return new object[] { new byte[] { 9 }, (Func<Variant, object>)(v => Try(v.TryConvertToOctetString(out OctetString r), r)), (OctetString)new byte[] { 9 } };
            yield return new object[] { 7, (Func<Variant, object>)(v => Try(v.TryConvertToOctetString(out OctetString r), r)), "invalid" };
        }

        [Theory]
        [MemberData(nameof(Conversions))]
        public void Conversions_KeepOrRejectValues(object value, Func<Variant, object> convert, object expected)
        {
            Assert.Equal(expected, convert(Variant.Create(value)));
        }

        [Fact]
        public void UnsupportedValuesAreRejected()
        {
            // null throws ArgumentNullException, an unknown type throws NotImplementedException,
            // and an enum backed by long throws ArgumentException.
            Assert.Throws<ArgumentNullException>(() => Variant.Create((object)null));
            Assert.Throws<NotImplementedException>(() => Variant.Create(new object()));
            Assert.Throws<ArgumentException>(() => Variant.Create(LongEnum.A));
        }

        /// <summary>
        /// Backed by 64 bits, unlike the byte and int enums that Create accepts.
        /// </summary>
        public enum LongEnum : long { A = 1 }

        [Fact]
        public void BitStringOperatorsAndEquality()
        {
            // a is 101 and b is 110, so ~a = 010, a|b = 111, a&b = 100 and a^b = 011; ToString(2)
            // shows the first two bits, "10".
            BitString a = BitString.Create(true, false, true);
            BitString b = BitString.Create(true, true, false);

            Assert.Equal("010", (~a).ToString());
            Assert.Equal("111", (a | b).ToString());
            Assert.Equal("100", (a & b).ToString());
            Assert.Equal("011", (a ^ b).ToString());
            Assert.Equal("10", a.ToString(2));
            Assert.True(a == BitString.Create(true, false, true));
            // Equality needs equal lengths: extra trailing zeros or a different size make two bit
            // strings unequal.
            Assert.False(a == BitString.Create(true, false, true, false, false));
            Assert.False(BitString.Zero(8).Equals(BitString.Zero(7)));
            Assert.Equal(BitString.One(9), ~BitString.Zero(9));
            // The bitwise operators throw on unequal lengths, and the indexer allows only 0 to
            // length − 1.
            Assert.Throws<ArgumentException>(() => a | BitString.One(4));
            Assert.Throws<IndexOutOfRangeException>(() => a[3]);
        }

        [Theory]
        [InlineData(false, "a.b", "^a\\.b$", "a.b", "axb")]
        [InlineData(true, "A*B?", "^A.*B.$", "AxxBy", "AxxB")]
        [InlineData(true, "p.*", "^p\\..*$", "p.q", "pq")]
        public void PatternsAreAnchoredRegexes(bool wildcard, string text, string regex, string match, string noMatch)
        {
            Pattern p = wildcard ? Pattern.Wildcard(text) : Pattern.Literal(text);

            Assert.Equal(regex, p.Regex);
            Assert.Matches(p.Regex, match);
            Assert.DoesNotMatch(p.Regex, noMatch);
        }

        internal static PUSVariantMessage ThroughBytes(PUSVariantMessage message)
        {
            MemoryStream stream = new MemoryStream();
            // protobuf-net writes the message; Position must return to 0, or Deserialize would
            // start at the end of the stream.
            Serializer.Serialize(stream, message);
            stream.Position = 0;
            return Serializer.Deserialize<PUSVariantMessage>(stream);
        }
    }
}
