/*
 * Defines the abstract PUS variant type: a typed value with a type code, a format code and a bit
 * width. It is built either from a protobuf message, by dispatching on singletons, then
 * timestamps, then the type code, or from .NET values through the Create overloads, which choose a
 * format code by type and width. Each ToX conversion returns the caller's fallback unless a
 * subclass overrides it. Every TryConvertTo method calls its conversion twice with two different
 * fallbacks to find out whether a real value came back. Equality goes through the == operator,
 * which defers to the subclass's Equals(object).
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    public abstract class Variant : IEquatable<Variant>
    {
        public abstract object ToObject();
        public abstract PTCEnum PTC { get; }
        public abstract uint PFC { get; }
        public abstract uint Bits { get; }
        public abstract PUSVariantMessage ToMessage();
        public abstract override string ToString();
        public abstract override bool Equals(object obj);
        public abstract override int GetHashCode();

        /// <summary>
        /// Singleton markers are checked first, so a message flagged absent, missing or null never
        /// reaches the type-code parsing; an unknown singleton throws.
        /// </summary>
        public static Variant FromMessage(PUSVariantMessage message)
        {
            if (message.singleton_valueSpecified)
            {
                switch (message.singleton_value)
                {
                    case PUSVariantMessage.SingletonValueEnum.SINGLETON_ABSENT:
                        return AbsentVariant.instance;

                    case PUSVariantMessage.SingletonValueEnum.SINGLETON_MISSING:
                        return MissingVariant.instance;

                    case PUSVariantMessage.SingletonValueEnum.SINGLETON_NULL:
                        return NullVariant.instance;

                    default:
                        throw new ArgumentException("Unknown singleton value: "
                            + message.singleton_value.ToString());
                }
            }

            // A type code of 0 carries no PUS type but a Unix time or a duration in microseconds,
            // with time checked first; a message with neither throws ArgumentException.
            if (message.ptc == 0)
            {
                if (message.unixTimeMicrosecondsSpecified)
                {
                    return new UnixTimeMicroseconds(message.unixTimeMicroseconds);
                }

                if (message.durationMicrosecondsSpecified)
                {
                    return new DurationMicroseconds(message.durationMicroseconds);
                }

                throw new ArgumentException();
            }

            switch((PTCEnum)message.ptc)
            {
                case PTCEnum.PTC_BOOLEAN:
                    return new PUSBoolean(message.boolean_value);

                case PTCEnum.PTC_ENUMERATED:
                    // When no format code is given, each type gets a default: 32-bit for
                    // enumerated, 64 bits for unsigned and signed, IEEE double for real.
                    return new PUSEnumerated(message.enumerated_value,
                        message.pfcSpecified ? message.pfc : PUSEnumerated.PFCEnumerated_32bit);

                case PTCEnum.PTC_UNSIGNED:
                    return new PUSUnsigned(message.unsigned_value,
                        message.pfcSpecified ? message.pfc : PUSUnsigned.PFCFromBits(64));

                case PTCEnum.PTC_SIGNED:
                    return new PUSSigned(message.signed_value,
                        message.pfcSpecified ? message.pfc : PUSSigned.PFCFromBits(64));

                case PTCEnum.PTC_REAL:
                    return new PUSReal(message.real_value,
                        message.pfcSpecified ? message.pfc : PUSReal.PFC_IEEEDouble);

                // The format code is passed on as the bit length of the bit string; without one
                // the string is byte-aligned and its length comes from the byte count.
                case PTCEnum.PTC_BITSTRING:
                    return new PUSBitString(
                        new BitString(message.bitstring_value, message.pfcSpecified
                            ? (int)message.pfc : message.bitstring_value.Length * 8));

                case PTCEnum.PTC_OCTETSTRING:
                    return new PUSOctetString((OctetString)message.octetstring_value);

                case PTCEnum.PTC_CHARSTRING:
                    return new PUSCharString(message.string_value);

                case PTCEnum.PTC_ABSOLUTETIME:
                    // The time types pass the message's format code as it is, whether or not it is
                    // marked as specified.
                    return new PUSAbsoluteTime((OctetString)message.absolutetime_value, message.pfc);

                case PTCEnum.PTC_RELATIVETIME:
                    return new PUSRelativeTime((OctetString)message.relativetime_value, message.pfc);

                // A type code outside the listed cases throws ArgumentException.
                default: throw new ArgumentException();
            }
        }

        /// <summary>
        /// Each integer overload forwards to an internal one with a format code chosen by input
        /// type; 64-bit inputs use 0x10, and narrower types pass their own smaller codes.
        /// </summary>
        public static Variant Create(ulong value)
        {
            return Create(value, 0x10);
        }

        /// <summary>
        /// Casting to ulong selects the unsigned overload, so unsigned 32, 16 and 8 bit inputs stay
        /// unsigned values of their width.
        /// </summary>
        public static Variant Create(uint value)
        {
            return Create((ulong)value, 0x0E);
        }

        public static Variant Create(ushort value)
        {
            return Create((ulong)value, 0x0C);
        }

        public static Variant Create(byte value)
        {
            return Create((ulong)value, 0x04);
        }

        /// <summary>
        /// Signed inputs are widened to long so they reach the signed overload and keep their sign
        /// as a PUSSigned.
        /// </summary>
        public static Variant Create(long value)
        {
            return Create(value, 0x10);
        }

        public static Variant Create(int value)
        {
            return Create((long)value, 0x0E);
        }

        public static Variant Create(short value)
        {
            return Create((long)value, 0x0C);
        }

        public static Variant Create(sbyte value)
        {
            return Create((long)value, 0x04);
        }

        public static Variant Create(bool value)
        {
            return new PUSBoolean(value);
        }

        public static Variant Create(string value)
        {
            return new PUSCharString(value);
        }

        public static Variant Create(OctetString value)
        {
            return new PUSOctetString(value);
        }

        public static Variant Create(BitString value)
        {
            return new PUSBitString(value);
        }

        public static Variant Create(float value)
        {
            return new PUSReal(value, PUSReal.PFC_IEEEFloat);
        }

        public static Variant Create(double value)
        {
            return new PUSReal(value, PUSReal.PFC_IEEEDouble);
        }

        public static Variant Create(DateTime value)
        {
            return new UnixTimeMicroseconds(value);
        }

        public static Variant Create(TimeSpan value)
        {
            return new DurationMicroseconds(value);
        }

        public static Variant Create(Enum value)
        {
            // InferPFC picks the format code from the enum. Convert.ToUInt32 throws
            // OverflowException for a negative underlying value or one above UInt32.MaxValue.
            uint pfc = PUSEnumerated.InferPFC(value);
            return new PUSEnumerated(Convert.ToUInt32(value), pfc);
        }

        /// <summary>
        /// These internal overloads let callers such as the array classes set the format code
        /// explicitly instead of inferring it from the .NET type.
        /// </summary>
        internal static Variant Create(double value, uint pfc)
        {
            return new PUSReal(value, pfc);
        }

        internal static Variant Create(ulong value, uint pfc)
        {
            return new PUSUnsigned(value, pfc);
        }

        internal static Variant Create(long value, uint pfc)
        {
            return new PUSSigned(value, pfc);
        }

        /// <summary>
        /// Dispatches on the runtime type of a boxed value and throws ArgumentNullException for
        /// null.
        /// </summary>
        public static Variant Create(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }

            // The enum check must come first, because Type.GetTypeCode reports an enum's
            // underlying integer code; without it an enum would become a plain signed or unsigned
            // value.
            if (value.GetType().IsEnum)
            {
                return Create((Enum)value);
            }

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return Create((bool)value);

                case TypeCode.Int64:
                    return Create((long)value);

                case TypeCode.Int32:
                    return Create((int)value);

                case TypeCode.Int16:
                    return Create((short)value);

                case TypeCode.SByte:
                    return Create((sbyte)value);

                case TypeCode.UInt64:
                    return Create((ulong)value);

                case TypeCode.UInt32:
                    return Create((uint)value);

                case TypeCode.UInt16:
                    return Create((ushort)value);

                case TypeCode.Byte:
                    return Create((byte)value);

                case TypeCode.Single:
                    return Create((float)value);

                case TypeCode.Double:
                    return Create((double)value);

                case TypeCode.String:
                    return Create((string)value);

                case TypeCode.DateTime:
                    return Create((DateTime)value);

                // These are values whose type has no dedicated TypeCode. A byte array is wrapped
                // as an OctetString and a bool array becomes a BitString; any other object type
                // throws NotImplementedException.
                case TypeCode.Object:
                    if (value is TimeSpan)
                    {
                        return Create((TimeSpan)value);
                    }

                    if (value is BitString)
                    {
                        return Create((BitString)value);
                    }

                    if (value is OctetString)
                    {
                        return Create((OctetString)value);
                    }

                    if (value is Byte[])
                    {
                        return Create(new OctetString((Byte[])value));
                    }

                    if (value is Boolean[])
                    {
                        return Create(BitString.Create((Boolean[])value));
                    }

                    throw new NotImplementedException();

                // The remaining type codes, such as Char, Decimal, DBNull and Empty, throw
                // ArgumentException.
                default: throw new ArgumentException();
            }
        }

        /// <summary>
        /// At this level a lossless text form is not available, so the fallback is returned;
        /// subclasses override this for values that have one.
        /// </summary>
        public virtual String ToString(String invalidValue = "", Boolean lossless = false)
        {
            if (lossless)
            {
                return invalidValue;
            }

            return base.ToString();
        }

        /// <summary>
        /// Every base conversion returns its fallback, which is how the Try methods detect that no
        /// conversion exists; subclasses override only the targets they support.
        /// </summary>
        public virtual TimeSpan ToDuration(TimeSpan invalidValue = default(TimeSpan), Boolean lossless = false)
        {
            return invalidValue;
        }

        public virtual DateTime ToTime(DateTime invalidValue = default(DateTime), Boolean lossless = false)
        {
            return invalidValue;
        }

        public virtual Int64 ToLong(Int64 invalidValue = Int64.MinValue, Boolean lossless = false)
        {
            return invalidValue;
        }

        public virtual Double ToDouble(Double invalidValue = Double.NaN, Boolean lossless = false)
        {
            return invalidValue;
        }

        public virtual OctetString ToOctetString(OctetString invalidValue = null, Boolean lossless = false)
        {
            return invalidValue;
        }

        public virtual Boolean ToBoolean(Boolean invalidValue = false, Boolean lossless = false)
        {
            return invalidValue;
        }

        /// <summary>
        /// The conversion runs twice with fallbacks 1 and 0. A value converting to 5 returns 5 both
        /// times, so the call succeeds; a value that cannot convert returns 1 and then 0, and the
        /// mismatch signals failure.
        /// </summary>
        public Boolean TryConvertToDouble(out Double result, Boolean lossless = false)
        {
            result = ToDouble(invalidValue: 1, lossless: lossless);
            Double otherResult = ToDouble(invalidValue: 0, lossless: lossless);
            if (result == otherResult)
            {
                return true;
            }

            return false;
        }

        public Boolean TryConvertToLong(out Int64 result, Boolean lossless = false)
        {
            // For longs the two fallbacks are Int64.MinValue and 0. A convertible 7 yields 7 twice
            // and returns true; an unconvertible value yields MinValue, then 0, and returns false.
            result = ToLong(invalidValue: Int64.MinValue, lossless: lossless);
            Int64 otherResult = ToLong(invalidValue: 0L, lossless: lossless);
            if (result == otherResult)
            {
                return true;
            }

            return false;
        }

        public Boolean TryConvertToDuration(out TimeSpan result, Boolean lossless = false)
        {
            // Durations and times use the minimum and maximum of their type as the two fallbacks,
            // so only a real converted value matches both calls.
            result = ToDuration(invalidValue: TimeSpan.MinValue, lossless: lossless);
            TimeSpan otherResult = ToDuration(invalidValue: TimeSpan.MaxValue, lossless: lossless);
            if (result == otherResult)
            {
                return true;
            }

            return false;
        }

        public Boolean TryConvertToTime(out DateTime result, Boolean lossless = false)
        {
            result = ToTime(invalidValue: DateTime.MinValue, lossless: lossless);
            DateTime otherResult = ToTime(invalidValue: DateTime.MaxValue, lossless: lossless);
            if (result == otherResult)
            {
                return true;
            }

            return false;
        }

        public Boolean TryConvertToString(out String result, Boolean lossless = false)
        {
            // For text the fallbacks are the empty string and null, compared with string equality,
            // so a failed conversion gives "" against null and returns false.
            result = ToString(invalidValue: "", lossless: lossless);
            String otherResult = ToString(invalidValue: null, lossless: lossless);
            if (result == otherResult)
            {
                return true;
            }

            return false;
        }

        public Boolean TryConvertToOctetString(out OctetString result, Boolean lossless = false)
        {
            // The octet-string fallbacks are OctetString.Empty and null, and the outcome rests on
            // how OctetString compares these two.
            result = ToOctetString(invalidValue: OctetString.Empty, lossless: lossless);
            OctetString otherResult = ToOctetString(invalidValue: null, lossless: lossless);
            if (result == otherResult)
            {
                return true;
            }

            return false;
        }

        public Boolean TryConvertToBoolean(out Boolean result, Boolean lossless = false)
        {
            // For booleans the fallbacks are true and false. A variant that cannot convert echoes
            // each one in turn, so the two results differ.
            result = ToBoolean(invalidValue: true, lossless: lossless);
            Boolean otherResult = ToBoolean(invalidValue: false, lossless: lossless);
            if (result == otherResult)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The same reference, including both being null, is equal. Exactly one null is unequal.
        /// Otherwise the subclass's Equals(object) decides.
        /// </summary>
        public static bool operator ==(Variant a, Variant b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (Object.ReferenceEquals(a, null) || Object.ReferenceEquals(b, null))
            {
                return false;
            }

            return a.Equals((object)b);
        }

        public static bool operator !=(Variant a, Variant b)
        {
            return !(a == b);
        }

        /// <summary>
        /// This routes back through == and then Equals(object). A subclass's Equals(object) must
        /// therefore not call == or Equals(Variant) on two variants, or the calls would loop.
        /// </summary>
        public bool Equals(Variant other)
        {
            return this == other;
        }
    }
}
