/*
 * Wraps one bool as a PUS variant with type code BOOLEAN, format code 0 and a width of 1 bit. It
 * turns that value into a message, a boxed object, or the numbers 1 and 0.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    class PUSBoolean : VariantBase<bool>
    {
        internal PUSBoolean(bool value) : base(value)
        { }

        public override PUSVariantMessage ToMessage()
        {
            return new PUSVariantMessage { ptc = (uint)PTC, boolean_value = mValue };
        }

        public override PTCEnum PTC => PTCEnum.PTC_BOOLEAN;
        public override uint PFC => 0;
        public override uint Bits => 1;

        public override object ToObject()
        {
            return mValue;
        }

        /// <summary>
        /// Every bool converts exactly, so the fallback and lossless flag are unused: true gives 1
        /// and false gives 0.
        /// </summary>
        public override double ToDouble(double invalidValue, bool lossless)
        {
            return mValue ? 1 : 0;
        }

        public override long ToLong(long invalidValue, bool lossless)
        {
            return mValue ? 1 : 0;
        }

        public override bool ToBoolean(bool invalidValue = false, bool lossless = false)
        {
            return mValue;
        }

        /// <summary>
        /// Format code 0 is the only one accepted; any other code throws InvalidOperationException.
        /// </summary>
        internal static uint BitsFromPFC(uint pfc)
        {
            if (pfc == 0)
            {
                return 1;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// The format code and lossless flag do not change the answer; only double, string and long
        /// targets report true.
        /// </summary>
        internal static bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            switch (type)
            {
                case TargetType.Double: return true;
                case TargetType.String: return true;
                case TargetType.Long: return true;
                default: return false;
            }
        }
    }
}
