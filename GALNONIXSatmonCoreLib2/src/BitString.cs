/*
 * Immutable, fixed-length sequence of bits packed eight per byte, lowest bit first, so bit i lives
 * in byte i >> 3 at position i & 7. The factories size the array with GetRequiredSize and fill it.
 * The constructor clears the unused bits of the last byte, so that equality and hashing, which
 * compare raw bytes, see only real bits. The bitwise operators build fresh arrays and pass them
 * through the same constructor.
 */
using System;
using System.Linq;
using System.Text;

namespace GALNONIX.Satmon.CoreLib2 {
    /// <summary>Represents a readonly bit string like in PUS 1.</summary>
    public sealed class BitString : IEquatable<BitString> {
        public int Count { get { return mCount; } }

        /// <summary>Create a BitString from specified bool values.</summary>
        public static BitString Create(params bool[] values) {
            // The internal setter is used here before the instance is handed out; after that, no
            // public member can change the bits.
            var result = new BitString(new byte[GetRequiredSize(values.Length)], values.Length);
            for(int i= 0; i < values.Length; ++i) {
                result[i] = values[i];
            }
            return result;
        }

        public static BitString Zero(int count) {
            return new BitString(new byte[GetRequiredSize(count)], count);
        }

        /// <summary>
        /// Setting whole bytes to 0xFF also sets the spare bits, and the constructor clears them
        /// again.
        /// </summary>
        public static BitString One(int count) {
            var data = new byte[GetRequiredSize(count)];
            for(int i = 0; i < data.Length; ++i) {
                data[i] = 0xFF;
            }
            return new BitString(data, count);
        }

        /// <summary>
        /// Keeps the given array without copying it and may modify its last byte. For example, a
        /// count of 10 gives trailing 2 and trailingMask 0x3FC, and the last byte is ANDed with
        /// 0x03, keeping bits 8 and 9. A count that is a multiple of 8 uses every bit, so nothing
        /// is masked.
        /// </summary>
        internal BitString(byte[] data, int count) {
            this.mData = data;
            this.mCount = count;

            //Zero out any superflous bits.
            int trailing = count & Mask;
            int trailingMask = 0xFF << trailing;
            if(trailing > 0) {
                data[data.Length - 1] &= (byte)(~trailingMask);
            }
        }

        public bool this[int index] {
            get {
                // Indexes at or above Count throw even when they fall inside the spare bits of the
                // last byte.
                if(index >= Count) {
                    throw new IndexOutOfRangeException();
                }
                int dataIndex = index >> Shift;
                ulong mask = 1ul << (index & Mask);
                return (mData[dataIndex] & mask) != 0;
            }
            internal set {
                if(index >= Count) {
                    throw new IndexOutOfRangeException();
                }
                int dataIndex = index >> Shift;
                byte mask = (byte)(1 << (index & Mask));
                if(value) {
                    mData[dataIndex] |= mask;
                } else {
                    mData[dataIndex] &= (byte)(~mask);
                }
            }
        }

        /// <summary>
        /// Writes bit 0 first. A length above Count makes the indexer throw
        /// IndexOutOfRangeException.
        /// </summary>
        public string ToString(int length) {
            var result = new StringBuilder();
            for(int i = 0; i < length; ++i) {
                result.Append(this[i] ? "1" : "0");
            }
            return result.ToString();
        }

        public override string ToString() {
            return ToString(mCount);
        }

        public static BitString operator ~(BitString a) {
            // Every byte is inverted, including the spare bits, which the constructor then sets
            // back to zero.
            var data = (byte[])a.mData.Clone();
            for(var i = 0; i < a.mData.Length; ++i) {
                data[i] = (byte)(~a.mData[i]);
            }
            return new BitString(data, a.mCount);
        }

        public static BitString operator |(BitString a, BitString b) {
            // Both operands must have the same Count, or ArgumentException is thrown; equal counts
            // also mean equal array lengths.
            if(a.mCount != b.mCount) {
                throw new ArgumentException();
            }
            var data = new byte[a.mData.Length];
            for(var i = 0; i < a.mData.Length; ++i) {
                data[i] = (byte)(a.mData[i] | b.mData[i]);
            }
            return new BitString(data, a.mCount);
        }

        public static BitString operator &(BitString a, BitString b) {
            if(a.mCount != b.mCount) {
                throw new ArgumentException();
            }
            var data = new byte[a.mData.Length];
            for(var i = 0; i < a.mData.Length; ++i) {
                data[i] = (byte)(a.mData[i] & b.mData[i]);
            }
            return new BitString(data, a.mCount);
        }

        public static BitString operator ^(BitString a, BitString b) {
            if(a.mCount != b.mCount) {
                throw new ArgumentException();
            }
            var data = new byte[a.mData.Length];
            for(var i = 0; i < a.mData.Length; ++i) {
                data[i] = (byte)(a.mData[i] ^ b.mData[i]);
            }
            return new BitString(data, a.mCount);
        }



        public static bool operator ==(BitString a, BitString b) {
            if(object.ReferenceEquals(a, b)) {
                return true;
            }
            if(object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null)) {
                return false;
            }
            // Equality is decided by Count and a byte-by-byte comparison, which relies on the
            // spare bits being zero.
            if(a.mCount != b.mCount || a.mData.Length != b.mData.Length) {
                return false;
            }
            for(var i = 0; i < a.mData.Length; ++i) {
                if(a.mData[i] != b.mData[i]) {
                    return false;
                }
            }
            return true;
        }

        public static bool operator !=(BitString a, BitString b) {
            return !(a == b);
        }

        public override bool Equals(object obj) {
            return this == obj as BitString;
        }

        public override int GetHashCode() {
            // Mixes each byte into the hash of the count with a factor of 41, so equal strings,
            // having equal bytes, get the same hash.
            int hash = mCount.GetHashCode();
            foreach(var b in mData) {
                hash = hash * 41 + b.GetHashCode();
            }
            return hash;
        }


        /// <summary>
        /// Returns a copy so callers cannot change the stored bits.
        /// </summary>
        public byte[] ToByteArray() {
            return (byte[])mData.Clone();
        }

        bool IEquatable<BitString>.Equals(BitString that) {
            return this == that;
        }

        private const int Shift = 3;
        private const int WordSize = 1 << Shift;
        private const int Mask = WordSize - 1;

        /// <summary>
        /// Rounds up to whole bytes: 10 bits give 1 + 1 = 2 bytes, and 16 bits give 2.
        /// </summary>
        private static int GetRequiredSize(int bits) {
            return (bits >> Shift) + ((bits & Mask) == 0 ? 0 : 1);
        }

        private readonly byte[] mData;
        private readonly int mCount;
    }
}
