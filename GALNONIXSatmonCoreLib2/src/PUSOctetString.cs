/*
 * Wraps an OctetString as a variant: it reports its type code and its bit size and writes its
 * bytes into the octetstring_value field of a message.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Octet string value. The PFC is 0, the PUS code for a variable length.
    /// </summary>
    internal sealed class PUSOctetString : VariantBase<OctetString>
    {
        internal PUSOctetString(OctetString value)
            : base(value)
        { }

        /// <summary>
        /// ToByteArray gives a copy, so edits to the message bytes do not reach the held value.
        /// </summary>
        public override PUSVariantMessage ToMessage()
        {
            return new PUSVariantMessage
            {
                ptc = (uint)PTC,
                octetstring_value = mValue.ToByteArray()
            };
        }

        public override PTCEnum PTC => PTCEnum.PTC_OCTETSTRING;
        public override uint PFC => 0;
        /// <summary>
        /// Eight bits per octet: 3 octets give 24.
        /// </summary>
        public override uint Bits => (uint)mValue.Length * 8;

        public override object ToObject()
        {
            return mValue;
        }

        /// <summary>
        /// Both parameters are ignored, and the held instance itself is returned.
        /// </summary>
        public override OctetString ToOctetString(OctetString invalidValue = null, bool lossless = false)
        {
            return mValue;
        }
    }
}
