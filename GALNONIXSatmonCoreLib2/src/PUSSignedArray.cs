/*
 * Holds an array of signed integers as one PUS signed array that shares a single format code.
 * Values are cut to that code's bit width when the array is built. Each element can be read back
 * as a scalar variant, or the whole array as longs or doubles. The array can also be packed into a
 * message whose byte width per element comes from the same code.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    sealed class PUSSignedArray : VariantArrayWithPFCBase<Int64>
    {
        /// <summary>
        /// At 64 bits nothing is cut, but the array is still cloned, so the object never shares the
        /// caller's array.
        /// </summary>
        static Int64[] Truncate(Int64[] values, UInt32 bits)
        {
            if (bits == 64u)
            {
                return (Int64[])values.Clone();
            }

            Int64[] results = new Int64[values.Length];
            for (Int32 i = 0; i < results.Length; ++i)
            {
                results[i] = PUSSigned.Truncate(values[i], bits);
            }

            return results;
        }

        internal PUSSignedArray(Int64[] values, UInt32 pfc)
            : base(Truncate(values, PUSSigned.BitsFromPFC(pfc)), pfc)
        { }

        /// <summary>
        /// With no format code the values keep their full 64 bits.
        /// </summary>
        internal PUSSignedArray(Int64[] values)
            : this(values, PUSSigned.PFCFromBits(64u))
        { }

        /// <summary>
        /// Builds a scalar PUSSigned through the internal long overload, carrying the array's
        /// shared format code.
        /// </summary>
        protected override Variant VariantAt(Int32 index)
        {
            return Variant.Create(
                mValues[index],
                mPFC);
        }

        public override PTCEnum PTC => PTCEnum.PTC_SIGNED;
        public override UInt32 ElementBits => PUSSigned.BitsFromPFC(mPFC);

        internal override bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            return PUSSigned.IsConversionPossible(pfc, type, lossless);
        }

        public override Int64[] ToLongArray(
            Int64 invalidValue = Int64.MinValue, Boolean lossless = false)
        {
            // Elements are already Int64, so the fallback and lossless flag are not needed; the
            // clone keeps callers from changing the stored values.
            return (Int64[])mValues.Clone();
        }

        public override Double[] ToDoubleArray(
            Double invalidValue = Int64.MinValue, Boolean lossless = false)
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
                (x, a, b) => PUSSigned.ToDouble(x, a, b),
                invalidValue: invalidValue,
                lossless: lossless);
        }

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
    }
}
