using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Bit string array; each element keeps its own bit count. The PFC is 0, the PUS code for a
    /// variable length. The caller's array is copied.
    /// </summary>
    sealed class PUSBitStringArray : VariantArrayWithPFCBase<BitString>
    {
        internal PUSBitStringArray(BitString[] values)
            : base((BitString[])values.Clone(), 0)
        { }

        protected override Variant VariantAt(Int32 index)
        {
            return Variant.Create(mValues[index]);
        }

        public override PTCEnum PTC => PTCEnum.PTC_BITSTRING;

        /// <summary>
        /// Elements have no fixed width.
        /// </summary>
        public override UInt32 ElementBits => 0;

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
