using System;
using System.Text;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Readonly string of octets. Equality is by content; the empty string is not equal to null.
    /// </summary>
    public sealed class OctetString : IEquatable<OctetString>
    {
        public static readonly OctetString Empty = new OctetString(new byte[0]);

        private readonly byte[] mData;

        /// <summary>
        /// The bytes are copied, so later edits to the caller's array do not show through.
        /// </summary>
        public OctetString(byte[] data)
        {
            mData = (byte[])data.Clone();
        }

        /// <summary>
        /// A null array gives a null OctetString.
        /// </summary>
        public static implicit operator OctetString(byte[] data)
        {
            return data == null ? null : new OctetString(data);
        }

        public int Length
        {
            get { return mData.Length; }
        }

        /// <summary>
        /// Returns a copy, so callers cannot alter the stored bytes.
        /// </summary>
        public byte[] ToByteArray()
        {
            return (byte[])mData.Clone();
        }

        public static bool operator ==(OctetString a, OctetString b)
        {
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
            {
                return false;
            }

            if (a.mData.Length != b.mData.Length)
            {
                return false;
            }

            for (int i = 0; i < a.mData.Length; ++i)
            {
                if (a.mData[i] != b.mData[i])
                {
                    return false;
                }
            }

            return true;
        }

        public static bool operator !=(OctetString a, OctetString b)
        {
            return !(a == b);
        }

        public bool Equals(OctetString other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return this == (obj as OctetString);
        }

        public override int GetHashCode()
        {
            int hash = mData.Length;
            foreach (byte b in mData)
            {
                hash = hash * 41 + b;
            }

            return hash;
        }

        /// <summary>
        /// Two hex digits per octet, for example "0102FF".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(mData.Length * 2);
            foreach (byte b in mData)
            {
                sb.Append(b.ToString("X2"));
            }

            return sb.ToString();
        }
    }
}
