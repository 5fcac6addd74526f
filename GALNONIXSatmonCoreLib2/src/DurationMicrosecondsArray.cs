/*
 * Array of relative times kept as microsecond counts. Each element is exposed as a
 * DurationMicroseconds, and the whole array is written as one bulk data field.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Durations as microseconds, format code 0x7F, written as 8-byte longs.
    /// </summary>
    sealed class DurationMicrosecondsArray : VariantArrayWithPFCBase<Int64>
    {
        internal DurationMicrosecondsArray(Int64[] microseconds)
            : base(microseconds, UnixTimeMicroseconds.PFCMicroseconds)
        { }

        /// <summary>
        /// Each TimeSpan is reduced by integer division, so ticks below a microsecond are cut
        /// toward zero: -15 ticks gives -1.
        /// </summary>
        internal DurationMicrosecondsArray(TimeSpan[] values)
            : this(Array.ConvertAll(values, v => v.Ticks / TimeSpan.TicksPerMicrosecond))
        { }

        protected override Variant VariantAt(Int32 index)
        {
            return new DurationMicroseconds(mValues[index]);
        }

        public override PTCEnum PTC => PTCEnum.PTC_RELATIVETIME;
        public override UInt32 ElementBits => 64;

        internal override bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            return DurationMicroseconds.IsConversionPossible(pfc, type, lossless);
        }

        /// <summary>
        /// Eight bytes per element keep the full Int64, so negative counts survive the round trip
        /// through BulkSerialization.ToLongs.
        /// </summary>
        protected override PUSVariantArrayMessage ToMessage()
        {
            return new PUSVariantArrayMessage
            {
                ptc = PTC,
                pfc = mPFC,
                data = BulkSerialization.ToBytes(mValues, bytesPerItem: 8)
            };
        }
    }
}
