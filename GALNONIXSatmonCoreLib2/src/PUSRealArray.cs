using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Real array held as doubles; format code 1 (float) is written as 4 bytes an element, every
    /// other code as 8.
    /// </summary>
    sealed class PUSRealArray : VariantArrayWithPFCBase<Double>
    {
        internal PUSRealArray(Double[] values, UInt32 pfc)
            : base(values, pfc)
        { }

        /// <summary>
        /// The caller's array is copied.
        /// </summary>
        internal PUSRealArray(Double[] values)
            : this((Double[])values.Clone(), PUSReal.PFC_IEEEDouble)
        { }

        protected override Variant VariantAt(Int32 index)
        {
            return Variant.Create(mValues[index], mPFC);
        }

        public override PTCEnum PTC => PTCEnum.PTC_REAL;
        public override UInt32 ElementBits => PUSReal.BitsFromPFC(mPFC);

        internal override bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            return PUSReal.IsConversionPossible(pfc, type, lossless);
        }

        protected override PUSVariantArrayMessage ToMessage()
        {
            return new PUSVariantArrayMessage
            {
                ptc = PTC,
                pfc = mPFC,
                data = BulkSerialization.ToBytes(
                    mValues,
                    PUSReal.BytesFromPFC(mPFC))
            };
        }
    }
}
