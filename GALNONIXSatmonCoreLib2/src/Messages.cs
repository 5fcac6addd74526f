/*
 * Declares the protobuf-net contracts that carry PUS values: one message for a single value, one
 * for an array, and enums for type codes, compression and hash kind. A single value's message sets
 * ptc and, where its type needs one, pfc, then fills only the field that matches its type. The
 * microsecond time form instead sets just unixTimeMicroseconds and leaves ptc at 0. An array
 * message carries the type code as the enum, one format code, and all its elements packed into a
 * single byte field.
 */
using ProtoBuf;

namespace com.dalleria.satmon.messages
{
    /// <summary>
    /// PUS packet type codes. The short names are aliases of the PTC_ names with the same values.
    /// </summary>
    [ProtoContract(Name = "PTCEnum")]
    public enum PTCEnum
    {
        PTC_BOOLEAN = 1,
        PTC_ENUMERATED = 2,
        PTC_UNSIGNED = 3,
        PTC_SIGNED = 4,
        PTC_REAL = 5,
        PTC_BITSTRING = 6,
        PTC_OCTETSTRING = 7,
        PTC_CHARSTRING = 8,
        PTC_ABSOLUTETIME = 9,
        PTC_RELATIVETIME = 10,
        SINGLETON = 13,

        /// <summary>
        /// Each alias is the same number as its PTC_ name, so comparisons and casts cannot tell the
        /// two apart.
        /// </summary>
        BOOLEAN = PTC_BOOLEAN,
        ENUMERATED = PTC_ENUMERATED,
        UNSIGNED = PTC_UNSIGNED,
        SIGNED = PTC_SIGNED,
        REAL = PTC_REAL,
        BITSTRING = PTC_BITSTRING
    }

    /// <summary>
    /// NONE is 0, so a default CompressedData is uncompressed.
    /// </summary>
    [ProtoContract(Name = "CompressionEnum")]
    public enum CompressionEnum
    {
        NONE = 0,
        DEFLATE = 1,
        GZIP = 2
    }

    [ProtoContract(Name = "HashTypeEnum")]
    public enum HashTypeEnum
    {
        SHA1 = 1
    }

    /// <summary>
    /// One value. The fields whose absence the readers test keep their presence in an
    /// xxxSpecified flag that protobuf-net reads before writing; setting a field marks it present.
    /// </summary>
    [ProtoContract(Name = "PUSVariantMessage")]
    public class PUSVariantMessage
    {
        /// <summary>
        /// Each value is the PFC its singleton reports. The lower-case names are aliases.
        /// </summary>
        [ProtoContract(Name = "SingletonValueEnum")]
        public enum SingletonValueEnum
        {
            SINGLETON_NULL = 2,
            SINGLETON_MISSING = 3,
            SINGLETON_ABSENT = 5,

            @null = SINGLETON_NULL,
            missing = SINGLETON_MISSING,
            absent = SINGLETON_ABSENT
        }

        /// <summary>
        /// A null backing field means the field is not set. The getters fold null to a default, so
        /// only the matching Specified property can tell an explicit zero from absence.
        /// </summary>
        private uint? mPfc;
        private SingletonValueEnum? mSingletonValue;
        private double? mRealValue;
        private long? mUnixTimeMicroseconds;
        private long? mDurationMicroseconds;

        /// <summary>
        /// Held as a plain uint with no presence flag. Single-value writers cast their PTC into it,
        /// and the microsecond time form leaves it at 0.
        /// </summary>
        [ProtoMember(1, Name = "ptc")]
        public uint ptc { get; set; }

        [ProtoMember(2, Name = "pfc")]
        public uint pfc
        {
            // For example, a message decoded without field 2 reports pfc 0 with pfcSpecified
            // false, while one that set pfc to 0 reports 0 with true.
            get { return mPfc ?? 0u; }
            set { mPfc = value; }
        }

        public bool pfcSpecified
        {
            get { return mPfc != null; }
        }

        [ProtoMember(3, Name = "singleton_value")]
        public SingletonValueEnum singleton_value
        {
            // An unset field reads as SINGLETON_NULL (2), which is also a real value, so test
            // singleton_valueSpecified first.
            get { return mSingletonValue ?? SingletonValueEnum.SINGLETON_NULL; }
            set { mSingletonValue = value; }
        }

        public bool singleton_valueSpecified
        {
            get { return mSingletonValue != null; }
        }

        [ProtoMember(4, Name = "boolean_value")]
        public bool boolean_value { get; set; }

        [ProtoMember(5, Name = "enumerated_value")]
        public uint enumerated_value { get; set; }

        [ProtoMember(6, Name = "unsigned_value")]
        public ulong unsigned_value { get; set; }

        /// <summary>
        /// ZigZag maps -1 to 1 and 1 to 2, so a small negative value takes one byte instead of the
        /// ten that a plain negative varint needs.
        /// </summary>
        [ProtoMember(7, Name = "signed_value", DataFormat = DataFormat.ZigZag)]
        public long signed_value { get; set; }

        [ProtoMember(8, Name = "real_value")]
        public double real_value
        {
            get { return mRealValue ?? 0.0; }
            set { mRealValue = value; }
        }

        public bool real_valueSpecified
        {
            get { return mRealValue != null; }
        }

        [ProtoMember(9, Name = "bitstring_value")]
        public byte[] bitstring_value { get; set; }

        [ProtoMember(10, Name = "octetstring_value")]
        public byte[] octetstring_value { get; set; }

        [ProtoMember(11, Name = "string_value")]
        public string string_value { get; set; }

        /// <summary>
        /// Raw time octets whose layout depends on pfc. They are stored and written back as bytes,
        /// never decoded.
        /// </summary>
        [ProtoMember(12, Name = "absolutetime_value")]
        public byte[] absolutetime_value { get; set; }

        [ProtoMember(13, Name = "relativetime_value")]
        public byte[] relativetime_value { get; set; }

        /// <summary>
        /// Microseconds since 1970-01-01 UTC.
        /// </summary>
        [ProtoMember(14, Name = "unixTimeMicroseconds", DataFormat = DataFormat.ZigZag)]
        public long unixTimeMicroseconds
        {
            // Times before 1970 are negative, which is why ZigZag is used here. For example,
            // 1969-12-31T23:59:59.999Z is -1000 and is sent as 1999.
            get { return mUnixTimeMicroseconds ?? 0L; }
            set { mUnixTimeMicroseconds = value; }
        }

        public bool unixTimeMicrosecondsSpecified
        {
            get { return mUnixTimeMicroseconds != null; }
        }

        [ProtoMember(15, Name = "durationMicroseconds", DataFormat = DataFormat.ZigZag)]
        public long durationMicroseconds
        {
            // An unset field reads as 0, the same as a zero-length duration, so use
            // durationMicrosecondsSpecified to tell them apart.
            get { return mDurationMicroseconds ?? 0L; }
            set { mDurationMicroseconds = value; }
        }

        public bool durationMicrosecondsSpecified
        {
            get { return mDurationMicroseconds != null; }
        }
    }

    /// <summary>
    /// An array of one type and format code; the elements are in data in bulk form.
    /// </summary>
    [ProtoContract(Name = "PUSVariantArrayMessage")]
    public class PUSVariantArrayMessage
    {
        /// <summary>
        /// Unlike the single-value message, the type code here is the enum itself.
        /// </summary>
        [ProtoMember(1, Name = "ptc")]
        public PTCEnum ptc { get; set; }

        /// <summary>
        /// There is no presence flag. The string and bit string arrays leave it at 0, while a real
        /// array sets it to choose 4 or 8 bytes per element in data.
        /// </summary>
        [ProtoMember(2, Name = "pfc")]
        public uint pfc { get; set; }

        /// <summary>
        /// Every element is packed by BulkSerialization into this one field, and no separate field
        /// holds the element count.
        /// </summary>
        [ProtoMember(3, Name = "data")]
        public byte[] data { get; set; }
    }
}
