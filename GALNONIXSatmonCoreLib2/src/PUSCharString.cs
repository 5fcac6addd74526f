using System;
using System.Text;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Character string value. The PFC is 0, the PUS code for a variable length; Bits counts the
    /// UTF-8 bytes.
    /// </summary>
    internal sealed class PUSCharString : VariantBase<String>
    {
        internal PUSCharString(String value)
            : base(value)
        { }

        public override PUSVariantMessage ToMessage()
        {
            return new PUSVariantMessage
            {
                ptc = (uint)PTC,
                string_value = mValue
            };
        }

        public override PTCEnum PTC => PTCEnum.PTC_CHARSTRING;
        public override uint PFC => 0;
        public override uint Bits => (uint)Encoding.UTF8.GetByteCount(mValue) * 8;

        public override object ToObject()
        {
            return mValue;
        }

        internal static bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            return type == TargetType.String;
        }
    }
}
