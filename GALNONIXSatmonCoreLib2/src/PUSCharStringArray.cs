using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Character string array. The PFC is 0, the PUS code for a variable length. The caller's
    /// array is copied.
    /// </summary>
    sealed class PUSCharStringArray : VariantArrayWithPFCBase<String>
    {
        internal PUSCharStringArray(String[] values)
            : base((String[])values.Clone(), 0)
        { }

        protected override Variant VariantAt(Int32 index)
        {
            return Variant.Create(mValues[index]);
        }

        public override PTCEnum PTC => PTCEnum.PTC_CHARSTRING;

        /// <summary>
        /// Elements have no fixed width.
        /// </summary>
        public override UInt32 ElementBits => 0;

        internal override bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            return PUSCharString.IsConversionPossible(pfc, type, lossless);
        }

        protected override PUSVariantArrayMessage ToMessage()
        {
            return new PUSVariantArrayMessage
            {
                ptc = PTC,
                data = BulkSerialization.ToBytes(mValues)
            };
        }
    }
}
