using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// PUS absolute time as received: the raw octets and the format code that says how to read
    /// them. It is made only from a message and written back unchanged.
    /// </summary>
    internal sealed class PUSAbsoluteTime : Variant
    {
        private readonly OctetString mRaw;
        private readonly uint mPFC;

        internal PUSAbsoluteTime(OctetString raw, uint pfc)
        {
            mRaw = raw;
            mPFC = pfc;
        }

        public override PUSVariantMessage ToMessage()
        {
            return new PUSVariantMessage
            {
                ptc = (uint)PTC,
                pfc = mPFC,
                absolutetime_value = mRaw.ToByteArray()
            };
        }

        public override PTCEnum PTC => PTCEnum.PTC_ABSOLUTETIME;
        public override uint PFC => mPFC;
        public override uint Bits => (uint)mRaw.Length * 8;

        public override object ToObject()
        {
            return mRaw;
        }

        public override OctetString ToOctetString(OctetString invalidValue = null, bool lossless = false)
        {
            return mRaw;
        }

        public override string ToString()
        {
            return "PUSAbsoluteTime(" + mPFC + ", " + mRaw + ")";
        }

        public override bool Equals(object obj)
        {
            PUSAbsoluteTime that = obj as PUSAbsoluteTime;
            return that != null && that.mPFC == mPFC && that.mRaw == mRaw;
        }

        public override int GetHashCode()
        {
            return mRaw.GetHashCode() * 41 + mPFC.GetHashCode();
        }
    }
}
