/*
 * Wraps .NET arrays in typed VariantArray subclasses chosen by element type and width, and turns
 * them back into .NET arrays by converting each element through the indexer to a single Variant.
 * Create(Object) dispatches on the element type code to the typed overloads, and Create(Object[])
 * rebuilds a typed array from its first element and sends it back through that dispatcher. The
 * TryConvertTo...Array methods first ask IsConversionPossible whether the whole type converts
 * losslessly; if not, they record each element's success in a BitString mask. ToDataBlock and
 * FromDataBlock serialize the array message with protobuf-net and rebuild the subclass from its
 * type code and format code.
 */
using System;
using System.IO;
using System.Linq;
using com.dalleria.satmon.messages;
using ProtoBuf;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Base for arrays of one type and format code; element access and conversion go through
    /// VariantAt unless a subclass overrides.
    /// </summary>
    public abstract class VariantArray
    {
        /// <summary>
        /// Count sizes every result array, and the conversion loops below call VariantAt only for
        /// indexes 0 through Count-1.
        /// </summary>
        public abstract int Count { get; }
        /// <summary>
        /// Reached through the public indexer; every base-class conversion gets each element as a
        /// single Variant from here.
        /// </summary>
        protected abstract Variant VariantAt(int index);
        public abstract PTCEnum PTC { get; }
        public abstract uint PFC { get; }
        public abstract uint ElementBits { get; }
        /// <summary>
        /// Its output is what ToDataBlock serializes, and FromDataBlock reads its ptc, pfc and data
        /// fields back.
        /// </summary>
        protected abstract PUSVariantArrayMessage ToMessage();
        public abstract override bool Equals(Object obj);
        public abstract override int GetHashCode();

        public static VariantArray Create(Boolean[] values)
        {
            // Booleans go to PUSBooleanArray.FromFlags instead of the widening copy used by the
            // integer overloads below.
            return PUSBooleanArray.FromFlags(values);
        }

        /// <summary>
        /// Each element is widened into a new ulong array so later edits to the caller's array do
        /// not show through.
        /// </summary>
        public static VariantArray Create(Byte[] values)
        {
            // Example: a byte 200 becomes the ulong 200, and the format code from PFCFromBits(8u)
            // keeps the 8-bit width even though the storage is 64-bit.
            UInt64[] deepCopy = new UInt64[values.Length];
            for (Int32 i = 0; i < deepCopy.Length; ++i)
            {
                deepCopy[i] = values[i];
            }

            return new PUSUnsignedArray(
                deepCopy, PUSInteger.PFCFromBits(8u));
        }

        public static VariantArray Create(UInt16[] values)
        {
            // Same widening as the byte overload; the 16-bit format code keeps the original width.
            UInt64[] deepCopy = new UInt64[values.Length];
            for (Int32 i = 0; i < deepCopy.Length; ++i)
            {
                deepCopy[i] = values[i];
            }

            return new PUSUnsignedArray(
                deepCopy, PUSInteger.PFCFromBits(16u));
        }

        public static VariantArray Create(UInt32[] values)
        {
            UInt64[] deepCopy = new UInt64[values.Length];
            for (Int32 i = 0; i < deepCopy.Length; ++i)
            {
                deepCopy[i] = values[i];
            }

            return new PUSUnsignedArray(
                deepCopy, PUSInteger.PFCFromBits(32u));
        }

        public static VariantArray Create(SByte[] values)
        {
            // Signed inputs widen with sign extension, so sbyte -1 becomes long -1 and is stored
            // under the 8-bit signed format code.
            Int64[] deepCopy = new Int64[values.Length];
            for (Int32 i = 0; i < deepCopy.Length; ++i)
            {
                deepCopy[i] = values[i];
            }

            return new PUSSignedArray(
                deepCopy, PUSInteger.PFCFromBits(8u));
        }

        public static VariantArray Create(Int16[] values)
        {
            Int64[] deepCopy = new Int64[values.Length];
            for (Int32 i = 0; i < deepCopy.Length; ++i)
            {
                deepCopy[i] = values[i];
            }

            return new PUSSignedArray(
                deepCopy, PUSInteger.PFCFromBits(16u));
        }

        public static VariantArray Create(Int32[] values)
        {
            Int64[] deepCopy = new Int64[values.Length];
            for (Int32 i = 0; i < deepCopy.Length; ++i)
            {
                deepCopy[i] = values[i];
            }

            return new PUSSignedArray(
                deepCopy, PUSInteger.PFCFromBits(32u));
        }

        public static VariantArray Create(Single[] values)
        {
            // Each float widens exactly to double, so 0.1f is stored as 0.100000001490116..., not
            // 0.1; the float format code records the original precision.
            Double[] deepCopy = new Double[values.Length];
            for (Int32 i = 0; i < deepCopy.Length; ++i)
            {
                deepCopy[i] = values[i];
            }

            return new PUSRealArray(deepCopy, PUSReal.PFC_IEEEFloat);
        }

        /// <summary>
        /// Element type comes from the first element only; a later element of another type throws
        /// InvalidCastException in SetValue, which becomes NotImplementedException.
        /// </summary>
        public static VariantArray Create(Object[] values)
        {
            // An empty array has no first element to take a type from.
            if (values.Length == 0)
            {
                throw new ArgumentException(
                    "Type can not be inferred from an empty object[]");
            }

            // Only InvalidCastException is caught; the NotSupportedException and
            // NullReferenceException raised inside pass through unchanged.
            try
            {
                // A null first element throws NullReferenceException here.
                Array arr = Array.CreateInstance(values[0].GetType(), values.Length);
                // An array of the same type as the one given would come back here.
                if (arr.GetType() == values.GetType())
                {
                    // Example: a Foo[] for a reference type Foo that Create(Object) does not
                    // handle reaches here through its object[] test, and CreateInstance gives
                    // another Foo[]; without this throw the two methods would call each other
                    // without end.
                    throw new NotSupportedException();
                }

                // Example: {1, 2} fills an int[] with 1 and 2, while {1, "a"} throws
                // InvalidCastException at index 1 because a string cannot be stored in an int[].
                for (Int32 i = 0; i < values.Length; ++i)
                {
                    arr.SetValue(values[i], i);
                }

                // arr is typed Array, so this binds to Create(Object) and dispatches on the new
                // element type; the int[] from {1, 2} ends as a PUSSignedArray with the 32-bit
                // format code.
                return Create(arr);
            }
            catch (InvalidCastException)
            {
                throw new NotImplementedException(
                    "Non-uniform arrays not implemented yet");
            }
        }

        /// <summary>
        /// These overloads pass the caller's array on without a copy in this method.
        /// </summary>
        public static VariantArray Create(UInt64[] values)
        {
            // Unlike the narrower integer overloads, no format code is passed here; the
            // one-argument constructor chooses it.
            return new PUSUnsignedArray(values);
        }

        public static VariantArray Create(Int64[] values)
        {
            return new PUSSignedArray(values);
        }

        public static VariantArray Create(Double[] values)
        {
            return new PUSRealArray(values);
        }

        public static VariantArray Create(params String[] values)
        {
            return new PUSCharStringArray(values);
        }

        public static VariantArray Create(BitString[] values)
        {
            return new PUSBitStringArray(values);
        }

        public static VariantArray Create(OctetString[] values)
        {
            return new PUSOctetStringArray(values);
        }

        public static VariantArray Create(Byte[][] values)
        {
            // Each inner byte array is wrapped in an OctetString before the OctetString[] overload
            // runs; a null outer array throws ArgumentNullException from Select.
            return Create(
                values
                    .Select(x => new OctetString(x))
                    .ToArray());
        }

        public static VariantArray Create(Boolean[][] values)
        {
            // Each inner flag array becomes a BitString through BitString.Create before the
            // BitString[] overload runs.
            return Create(
                values
                    .Select(x => BitString.Create(x))
                    .ToArray());
        }

        public static VariantArray Create(DateTime[] values)
        {
            return new UnixTimeMicrosecondsArray(values);
        }

        public static VariantArray Create(TimeSpan[] values)
        {
            return new DurationMicrosecondsArray(values);
        }

        /// <summary>
        /// Only one-dimensional arrays are accepted; the element type code picks the overload.
        /// </summary>
        public static VariantArray Create(Object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }

            if (!value.GetType().IsArray)
            {
                throw new ArgumentException();
            }

            // An int[,] passes the IsArray test and reports Int32 as its element type, so this
            // check must come before the casts below, which would fail for it.
            if (value.GetType().GetArrayRank() != 1)
            {
                throw new ArgumentException();
            }

            switch (Type.GetTypeCode(value.GetType().GetElementType()))
            {
                case TypeCode.Boolean:
                    return Create((Boolean[])value);

                case TypeCode.Byte:
                    return Create((Byte[])value);

                case TypeCode.UInt16:
                    return Create((UInt16[])value);

                case TypeCode.UInt32:
                    return Create((UInt32[])value);

                case TypeCode.UInt64:
                    return Create((UInt64[])value);

                case TypeCode.SByte:
                    return Create((SByte[])value);

                case TypeCode.Int16:
                    return Create((Int16[])value);

                case TypeCode.Int32:
                    return Create((Int32[])value);

                case TypeCode.Int64:
                    return Create((Int64[])value);

                case TypeCode.Single:
                    return Create((Single[])value);

                case TypeCode.Double:
                    return Create((Double[])value);

                case TypeCode.String:
                    return Create((String[])value);

                case TypeCode.DateTime:
                    return Create((DateTime[])value);

                // Specific element types are tested before object[], which would otherwise take
                // arrays of any reference type.
                case TypeCode.Object:
                    if (value is OctetString[])
                    {
                        return Create((OctetString[])value);
                    }

                    if (value is Byte[][])
                    {
                        return Create((Byte[][])value);
                    }

                    if (value is BitString[])
                    {
                        return Create((BitString[])value);
                    }

                    if (value is Boolean[][])
                    {
                        return Create((Boolean[][])value);
                    }

                    if (value is TimeSpan[])
                    {
                        return Create((TimeSpan[])value);
                    }

                    // Arrays of reference types not listed above match here through array
                    // covariance, as does object[] itself; value-type arrays such as Guid[] are
                    // not object[] and fall to the throw below.
                    if (value is Object[])
                    {
                        return Create((Object[])value);
                    }
                    throw new NotSupportedException();
                // Char, Decimal and other element type codes without a case end here.
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each read calls VariantAt again; there is no setter, so elements cannot be replaced
        /// through the indexer.
        /// </summary>
        public Variant this[Int32 index]
        {
            get
            {
                return VariantAt(index);
            }
        }

        /// <summary>
        /// Exposes the protected message builder without making it public.
        /// </summary>
        public PUSVariantArrayMessage ToMessageForDebugging()
        {
            return ToMessage();
        }

        public virtual Int64[] ToLongArray(Int64 invalidValue = Int64.MinValue, Boolean lossless = false)
        {
            // Elements that do not convert take invalidValue, so the result alone cannot tell a
            // failed element from one equal to invalidValue; the TryConvert methods below add a
            // mask for that.
            Int64[] result = new Int64[Count];

            for (Int32 i = 0; i < Count; ++i)
            {
                result[i] = this[i].ToLong(invalidValue, lossless);
            }

            return result;
        }

        public virtual Double[] ToDoubleArray(Double invalidValue = Int64.MinValue, Boolean lossless = false)
        {
            Double[] result = new Double[Count];

            for (Int32 i = 0; i < Count; ++i)
            {
                result[i] = this[i].ToDouble(invalidValue, lossless);
            }

            return result;
        }

        public virtual DateTime[] ToTimeArray(DateTime invalidValue = default(DateTime), Boolean lossless = false)
        {
            DateTime[] result = new DateTime[Count];

            for (Int32 i = 0; i < Count; ++i)
            {
                result[i] = this[i].ToTime(invalidValue, lossless);
            }

            return result;
        }

        public virtual TimeSpan[] ToDurationArray(TimeSpan invalidValue = default(TimeSpan), Boolean lossless = false)
        {
            TimeSpan[] result = new TimeSpan[Count];

            for (Int32 i = 0; i < Count; ++i)
            {
                result[i] = this[i].ToDuration(invalidValue, lossless);
            }

            return result;
        }

        public virtual String[] ToStringArray(String invalidValue = "", Boolean lossless = false)
        {
            String[] result = new String[Count];

            for (Int32 i = 0; i < Count; ++i)
            {
                // Binds to the Variant.ToString(String, Boolean) overload, not object.ToString, so
                // invalidValue and lossless reach each element.
                result[i] = this[i].ToString(invalidValue, lossless);
            }

            return result;
        }

        public virtual OctetString[] ToOctetStringArray(OctetString invalidValue = null, Boolean lossless = false)
        {
            OctetString[] result = new OctetString[Count];

            for (Int32 i = 0; i < Count; ++i)
            {
                result[i] = this[i].ToOctetString(invalidValue, lossless);
            }

            return result;
        }

        public virtual Boolean[] ToBooleanArray(Boolean invalidValue = false, Boolean lossless = false)
        {
            Boolean[] result = new Boolean[Count];

            for (Int32 i = 0; i < Count; ++i)
            {
                result[i] = this[i].ToBoolean(invalidValue, lossless);
            }

            return result;
        }

        /// <summary>
        /// The base answer is false for every code and target, so the TryConvert methods take the
        /// per-element path unless a subclass overrides this.
        /// </summary>
        internal virtual Boolean IsConversionPossible(UInt32 pfc, TargetType type, Boolean lossless)
        {
            return false;
        }

        /// <summary>
        /// When the whole type converts losslessly, every element is valid and the element loop is
        /// skipped.
        /// </summary>
        public ValuesAndValidity<Int64> TryConvertToLongArray(Int64 invalidValue = Int64.MinValue, Boolean lossless = false)
        {
            // The check always asks about lossless conversion, whatever the caller's lossless
            // flag; that flag is only passed on to the conversion itself.
            if (IsConversionPossible(PFC, TargetType.Long, lossless: true))
            {
                return ValuesAndValidity.Create(
                    ToLongArray(
                        invalidValue: invalidValue,
                        lossless: lossless));
            }

            // Otherwise each element is tried on its own and its success is stored as one bit in
            // the validity mask.
            Int64[] values = new Int64[Count];
            // The mask starts all false and has one bit per element.
            BitString validity = BitString.Zero(this.Count);
            // Example: three elements that convert, fail and convert give validity bits 1, 0, 1;
            // the failed slot holds Int64.MinValue, the first probe of Variant.TryConvertToLong,
            // since this path never uses invalidValue.
            for (Int32 i = 0; i < Count; ++i)
            {
                validity[i] = this[i].TryConvertToLong(out values[i], lossless: lossless);
            }

            return ValuesAndValidity.Create(values, validity);
        }

        public ValuesAndValidity<Double> TryConvertToDoubleArray(
            Double invalidValue = Double.MinValue, Boolean lossless = false)
        {
            if (IsConversionPossible(PFC, TargetType.Double, lossless: true))
            {
                return ValuesAndValidity.Create(
                    ToDoubleArray(
                        invalidValue: invalidValue,
                        lossless: lossless));
            }

            Double[] values = new Double[Count];
            BitString validity = BitString.Zero(this.Count);
            for (Int32 i = 0; i < Count; ++i)
            {
                // A failed element keeps 1.0, the first probe of Variant.TryConvertToDouble, not
                // invalidValue.
                validity[i] = this[i].TryConvertToDouble(out values[i], lossless: lossless);
            }

            return new ValuesAndValidity<Double>(values, validity);
        }

        public ValuesAndValidity<TimeSpan> TryConvertToDurationArray(
            TimeSpan invalidValue, Boolean lossless = false)
        {
            if (IsConversionPossible(PFC, TargetType.Duration, lossless: true))
            {
                return ValuesAndValidity.Create(
                    ToDurationArray(
                        invalidValue: invalidValue,
                        lossless: lossless));
            }

            TimeSpan[] values = new TimeSpan[Count];
            BitString validity = BitString.Zero(this.Count);
            for (Int32 i = 0; i < Count; ++i)
            {
                // A failed element keeps TimeSpan.MinValue, the first probe of
                // Variant.TryConvertToDuration.
                validity[i] = this[i].TryConvertToDuration(out values[i], lossless: lossless);
            }

            return new ValuesAndValidity<TimeSpan>(values, validity);
        }

        public ValuesAndValidity<DateTime> TryConvertToTimeArray(
            DateTime invalidValue, Boolean lossless = false)
        {
            if (IsConversionPossible(PFC, TargetType.Time, lossless: true))
            {
                return ValuesAndValidity.Create(
                    ToTimeArray(
                        invalidValue: invalidValue,
                        lossless: lossless));
            }

            DateTime[] times = new DateTime[Count];
            BitString validity = BitString.Zero(this.Count);
            for (Int32 i = 0; i < Count; ++i)
            {
                // A failed element keeps DateTime.MinValue, the first probe of
                // Variant.TryConvertToTime.
                validity[i] = this[i].TryConvertToTime(out times[i], lossless: lossless);
            }

            return new ValuesAndValidity<DateTime>(times, validity);
        }

        public ValuesAndValidity<String> TryConvertToStringArray(
            String invalidValue, Boolean lossless = false)
        {
            if (IsConversionPossible(PFC, TargetType.String, lossless: true))
            {
                return ValuesAndValidity.Create(
                    ToStringArray(
                        invalidValue: invalidValue,
                        lossless: lossless));
            }

            String[] results = new String[Count];

            BitString validity = BitString.Zero(this.Count);

            for (Int32 i = 0; i < Count; ++i)
            {
                // A failed element keeps the empty string, so only the validity bit separates it
                // from an element that converts to an empty string.
                validity[i] = this[i].TryConvertToString(out results[i], lossless: lossless);
            }

            return new ValuesAndValidity<String>(results, validity);
        }

        /// <summary>
        /// The message is serialized with protobuf-net and the bytes are wrapped in a data block.
        /// </summary>
        public DataBlock ToDataBlock()
        {
            using (Stream stream = new MemoryStream())
            {
                PUSVariantArrayMessage pus = ToMessage();

                // Serialize writes into a new stream, and ToArray copies the whole stream contents
                // regardless of the current position, so no rewind is needed before it.
                Serializer.Serialize(stream, pus);
                return DataBlock.Create(((MemoryStream)stream).ToArray());
            }
        }

        /// <summary>
        /// Data is decompressed first; an empty result is rejected before deserializing.
        /// </summary>
        public static VariantArray FromDataBlock(DataBlock block)
        {
            Byte[] uncompressedData = block.Data.Decompress();
            if (uncompressedData.Length == 0)
            {
                throw new ArgumentException();
            }

            using (Stream stream = new MemoryStream(uncompressedData))
            {
                PUSVariantArrayMessage msg = Serializer.Deserialize<PUSVariantArrayMessage>(stream);

                // Numeric cases take the element byte width from the format code through the
                // matching BytesFromPFC and pass msg.pfc on, so the rebuilt array keeps its
                // written width; the boolean and string cases carry no format code.
                switch (msg.ptc)
                {
                    case PTCEnum.PTC_BOOLEAN:
                        return new PUSBooleanArray(
                            BulkSerialization.ToBitString(msg.data));

                    case PTCEnum.PTC_ENUMERATED:
                        // For enumerated arrays the format code is the bit width, rounded up to
                        // whole bytes.
                        return new PUSEnumeratedArray(
                            BulkSerialization.ToUInts(msg.data, PUSEnumerated.BytesFromPFC(msg.pfc)),
                            msg.pfc);

                    case PTCEnum.PTC_UNSIGNED:
                        return new PUSUnsignedArray(
                            BulkSerialization.ToULongs(
                                msg.data,
                                PUSUnsigned.BytesFromPFC(msg.pfc)),
                            msg.pfc);

                    case PTCEnum.PTC_SIGNED:
                        return new PUSSignedArray(
                            BulkSerialization.ToLongs(
                                msg.data,
                                PUSSigned.BytesFromPFC(msg.pfc)),
                            msg.pfc);

                    case PTCEnum.PTC_REAL:
                        return new PUSRealArray(
                            BulkSerialization.ToDoubles(
                                msg.data,
                                PUSReal.BytesFromPFC(msg.pfc)),
                            msg.pfc);

                    case PTCEnum.PTC_BITSTRING:
                        return new PUSBitStringArray(
                            BulkSerialization.ToBitStrings(msg.data));

                    case PTCEnum.PTC_OCTETSTRING:
                        return new PUSOctetStringArray(
                            BulkSerialization.ToOctetStrings(msg.data));

                    case PTCEnum.PTC_CHARSTRING:
                        return new PUSCharStringArray(
                            BulkSerialization.ToStrings(msg.data));

                    // Only format code 0x7F is read back for times and durations, as 8 byte longs
                    // of microseconds; other codes fall through to NotImplementedException.
                    case PTCEnum.PTC_ABSOLUTETIME:
                        if (msg.pfc == UnixTimeMicroseconds.PFCMicroseconds)
                        {
                            return new UnixTimeMicrosecondsArray(
                                BulkSerialization.ToLongs(
                                    msg.data,
                                    bytesPerItem: 8));
                        }

                        break;

                    case PTCEnum.PTC_RELATIVETIME:
                        // Tests the same UnixTimeMicroseconds constant as the absolute-time case.
                        if (msg.pfc == UnixTimeMicroseconds.PFCMicroseconds)
                        {
                            return new DurationMicrosecondsArray(
                                BulkSerialization.ToLongs(
                                    msg.data,
                                    bytesPerItem: 8));
                        }

                        break;
                }

                // Reached by times or durations with another format code and by any type code
                // without a case.
                throw new NotImplementedException();
            }
        }

        public static Boolean operator ==(VariantArray a, VariantArray b)
        {
            // ReferenceEquals keeps the null tests from calling this operator again; two nulls are
            // equal by this first test.
            if(Object.ReferenceEquals(a, b))
            {
                return true;
            }

            if(Object.ReferenceEquals(a, null) || Object.ReferenceEquals(b, null))
            {
                return false;
            }

            // Calls the abstract Equals(Object) override, since no Equals(VariantArray) is
            // declared here.
            return a.Equals(b);
        }

        public static Boolean operator !=(VariantArray a, VariantArray b)
        {
            return !(a == b);
        }
    }
}
