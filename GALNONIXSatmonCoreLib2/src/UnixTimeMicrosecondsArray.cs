/*
 * Holds absolute times as a packed array of microsecond counts since the Unix epoch, all with
 * format code 0x7F. DateTime input is converted one element at a time. Element access, conversion
 * checks and the PTC follow the single-value UnixTimeMicroseconds type, and ToMessage packs the
 * counts as 8-byte items.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Absolute times as microseconds, format code 0x7F, written as 8-byte longs.
    /// </summary>
    sealed class UnixTimeMicrosecondsArray : VariantArrayWithPFCBase<Int64>
    {
        internal UnixTimeMicrosecondsArray(Int64[] microseconds)
            : base(microseconds, UnixTimeMicroseconds.PFCMicroseconds)
        { }

        /// <summary>
        /// Each element is converted as a single value is: local times go to UTC first, and ticks
        /// below a microsecond are dropped.
        /// </summary>
        internal UnixTimeMicrosecondsArray(DateTime[] values)
            : this(Array.ConvertAll(values, UnixTimeMicroseconds.ToMicroseconds))
        { }

        protected override Variant VariantAt(Int32 index)
        {
            return new UnixTimeMicroseconds(mValues[index]);
        }

        public override PTCEnum PTC => PTCEnum.PTC_ABSOLUTETIME;
        public override UInt32 ElementBits => 64;

        internal override bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            return UnixTimeMicroseconds.IsConversionPossible(pfc, type, lossless);
        }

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
