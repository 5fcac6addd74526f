/*
 * Array of enumerated values that share one format code. Each value is exposed as a PUSEnumerated
 * with that code and written as a fixed-width little-endian item.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Enumerated array; the format code is the bit width, stored in whole bytes per element.
    /// </summary>
    sealed class PUSEnumeratedArray : VariantArrayWithPFCBase<UInt32>
    {
        internal PUSEnumeratedArray(UInt32[] values, UInt32 pfc)
            : base(values, pfc)
        { }

        protected override Variant VariantAt(Int32 index)
        {
            return new PUSEnumerated(mValues[index], mPFC);
        }

        public override PTCEnum PTC => PTCEnum.PTC_ENUMERATED;
        /// <summary>
        /// The width comes from PUSEnumerated.BitsFromPFC of the shared code, not from the values
        /// held.
        /// </summary>
        public override UInt32 ElementBits => PUSEnumerated.BitsFromPFC(mPFC);

        internal override bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            return PUSEnumerated.IsConversionPossible(pfc, type, lossless);
        }

        /// <summary>
        /// Each UInt32 is widened, and Write keeps only the low BytesFromPFC(mPFC) bytes, so a
        /// value wider than that slot loses its high bits.
        /// </summary>
        protected override PUSVariantArrayMessage ToMessage()
        {
            return new PUSVariantArrayMessage
            {
                ptc = PTC,
                pfc = mPFC,
                data = BulkSerialization.ToBytes(
                    mValues,
                    PUSEnumerated.BytesFromPFC(mPFC))
            };
        }
    }
}
