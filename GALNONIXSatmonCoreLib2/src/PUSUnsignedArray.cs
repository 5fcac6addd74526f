/*
 * Holds an array of unsigned integers as one PUS unsigned array under a single shared format code.
 * Values are cut to that code's bit width on construction. Each element can be read back as a
 * scalar variant through the internal ulong overload, or the whole array as longs or doubles. The
 * array can also be packed into a message. Conversions take a direct loop when the format code
 * reports a lossless conversion, and otherwise go element by element with a fallback.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    sealed class PUSUnsignedArray : VariantArrayWithPFCBase<UInt64>
    {
        /// <summary>
        /// At 64 bits nothing is cut, but the array is still cloned, so the stored values never
        /// alias the caller's array.
        /// </summary>
        static UInt64[] Truncate(UInt64[] values, UInt32 bits)
        {
            if (bits == 64u)
            {
                return (UInt64[])values.Clone();
            }

            UInt64[] results = new UInt64[values.Length];
            for (Int32 i = 0; i < results.Length; ++i)
            {
                results[i] = PUSUnsigned.Truncate(values[i], bits);
            }

            return results;
        }

        internal PUSUnsignedArray(UInt64[] values, UInt32 pfc)
            : base(Truncate(values, PUSUnsigned.BitsFromPFC(pfc)), pfc)
        { }

        /// <summary>
        /// With no format code the values keep the full 64-bit width.
        /// </summary>
        internal PUSUnsignedArray(UInt64[] values)
            : this(values, PUSUnsigned.PFCFromBits(64u))
        { }

        /// <summary>
        /// The element is a UInt64, so overload resolution picks Create(ulong, uint) and yields a
        /// PUSUnsigned with the shared format code.
        /// </summary>
        protected override Variant VariantAt(Int32 index)
        {
            return Variant.Create(
                mValues[index],
                mPFC);
        }

        public override PTCEnum PTC => PTCEnum.PTC_UNSIGNED;
        public override UInt32 ElementBits => PUSUnsigned.BitsFromPFC(mPFC);

        protected override PUSVariantArrayMessage ToMessage()
        {
            return new PUSVariantArrayMessage
            {
                ptc = PTC,
                pfc = mPFC,
                data = BulkSerialization.ToBytes(
                    mValues,
                    PUSSigned.BytesFromPFC(mPFC))
            };
        }

        internal override bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            return PUSUnsigned.IsConversionPossible(pfc, type, lossless);
        }

        public override Int64[] ToLongArray(Int64 invalidValue = Int64.MinValue, Boolean lossless = false)
        {
            // The plain cast runs only when PUSUnsigned.IsConversionPossible reports a lossless
            // conversion to long for this format code. Other widths use PUSUnsigned.ToLong per
            // element, which receives the caller's fallback and lossless flag.
            if (IsConversionPossible(PFC, TargetType.Long, lossless: true))
            {
                Int64[] results = new Int64[Count];
                for (Int32 i = 0; i < results.Length; ++i)
                {
                    results[i] = (Int64)mValues[i];
                }

                return results;
            }

            return ConvertArray(
                mValues,
                (x, a, b) => PUSUnsigned.ToLong(x, a, b),
                invalidValue: invalidValue,
                lossless: lossless);
        }

        public override Double[] ToDoubleArray(Double invalidValue = Int64.MinValue, Boolean lossless = false)
        {
            if (IsConversionPossible(PFC, TargetType.Double, lossless: true))
            {
                Double[] results = new Double[Count];
                for (Int32 i = 0; i < results.Length; ++i)
                {
                    results[i] = mValues[i];
                }

                return results;
            }

            return ConvertArray(
                mValues,
                (x, a, b) => PUSUnsigned.ToDouble(x, a, b),
                invalidValue: invalidValue,
                lossless: lossless);
        }
    }
}
