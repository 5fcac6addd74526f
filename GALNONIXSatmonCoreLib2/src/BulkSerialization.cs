/*
 * Converts typed value arrays to and from the byte data of array messages. Fixed-width numbers go
 * through the shared Write and Read helpers, with one slot of bytesPerItem bytes per element.
 * Strings of bits, octets and characters are written into a MemoryStream as a varint length
 * followed by their bytes. They are read back by calling ReadVarint32 in a loop until the stream
 * ends. The data carries no width, so a reader must get the same bytesPerItem that the writer
 * used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Element layouts of the data field of an array message. Each reader is the inverse of its
    /// writer:
    /// - a bit string: byte 1, the bit count as a varint, then the bits packed least significant
    ///   first (the layout of DataBlock.Create(Boolean[]));
    /// - numbers: bytesPerItem bytes each, little-endian; signed values are sign-extended on read,
    ///   and reals are floats at 4 bytes and doubles at 8;
    /// - bit, octet and char strings: per item a varint length (bits, octets, UTF-8 bytes) and
    ///   the bytes, to the end of the data.
    /// </summary>
    internal static class BulkSerialization
    {
        private const Byte BitStringTag = 1;

        internal static Byte[] ToBytes(BitString values)
        {
            MemoryStream ms = new MemoryStream();
            // ToBitString drops exactly one byte before the count, so the tag must come first and
            // must be a single byte.
            ms.WriteByte(BitStringTag);
            ms.WriteRawVarint32((UInt32)values.Count);
            ms.WriteRawBytes(values.ToByteArray());
            return ms.ToArray();
        }

        internal static BitString ToBitString(Byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            // Skips the tag byte.
            ms.ReadByte();
            return ReadBitString(ms);
        }

        internal static Byte[] ToBytes(Int64[] values, Int32 bytesPerItem)
        {
            // The cast keeps the two's-complement bits, and Write keeps only the low bytesPerItem
            // bytes. For example, -1 at 2 bytes becomes FF FF, which ToLongs sign-extends back to
            // -1.
            return ToBytes(Array.ConvertAll(values, v => (UInt64)v), bytesPerItem);
        }

        internal static Byte[] ToBytes(UInt64[] values, Int32 bytesPerItem)
        {
            Byte[] result = new Byte[values.Length * bytesPerItem];
            for (Int32 i = 0; i < values.Length; ++i)
            {
                Write(values[i], result, i * bytesPerItem, bytesPerItem);
            }

            return result;
        }

        internal static Byte[] ToBytes(UInt32[] values, Int32 bytesPerItem)
        {
            return ToBytes(Array.ConvertAll(values, v => (UInt64)v), bytesPerItem);
        }

        internal static Byte[] ToBytes(Double[] values, Int32 bytesPerItem)
        {
            Byte[] result = new Byte[values.Length * bytesPerItem];
            for (Int32 i = 0; i < values.Length; ++i)
            {
                // At 4 bytes the double is narrowed to a float, and its 32 bits are widened with
                // zero high bits. At any other width the double's 64 bits are passed to Write.
                UInt64 bits = bytesPerItem == 4
                    ? (UInt32)BitConverter.SingleToInt32Bits((Single)values[i])
                    : (UInt64)BitConverter.DoubleToInt64Bits(values[i]);
                Write(bits, result, i * bytesPerItem, bytesPerItem);
            }

            return result;
        }

        internal static UInt64[] ToULongs(Byte[] data, Int32 bytesPerItem)
        {
            // Integer division drops trailing bytes that do not fill a whole item: 7 bytes at 2
            // per item give 3 values.
            UInt64[] result = new UInt64[data.Length / bytesPerItem];
            for (Int32 i = 0; i < result.Length; ++i)
            {
                result[i] = Read(data, i * bytesPerItem, bytesPerItem);
            }

            return result;
        }

        internal static UInt32[] ToUInts(Byte[] data, Int32 bytesPerItem)
        {
            // Narrowing keeps the low 32 bits, which hold the whole value when bytesPerItem is at
            // most 4.
            return Array.ConvertAll(ToULongs(data, bytesPerItem), v => (UInt32)v);
        }

        internal static Int64[] ToLongs(Byte[] data, Int32 bytesPerItem)
        {
            Int64[] result = new Int64[data.Length / bytesPerItem];
            // At 2 bytes per item the shift is 48: 0xFFFF moves up to 0xFFFF000000000000, and the
            // arithmetic shift of that Int64 back down gives -1. At 8 bytes the shift is 0 and
            // nothing changes.
            Int32 shift = 64 - 8 * bytesPerItem;
            for (Int32 i = 0; i < result.Length; ++i)
            {
                // Shifting the top byte up to bit 63 and back copies its sign bit down.
                result[i] = (Int64)(Read(data, i * bytesPerItem, bytesPerItem) << shift) >> shift;
            }

            return result;
        }

        internal static Double[] ToDoubles(Byte[] data, Int32 bytesPerItem)
        {
            Double[] result = new Double[data.Length / bytesPerItem];
            for (Int32 i = 0; i < result.Length; ++i)
            {
                UInt64 bits = Read(data, i * bytesPerItem, bytesPerItem);
                // Mirrors ToBytes(Double[]): 4-byte items are read as floats and widened exactly
                // to double.
                result[i] = bytesPerItem == 4
                    ? BitConverter.Int32BitsToSingle((Int32)bits)
                    : BitConverter.Int64BitsToDouble((Int64)bits);
            }

            return result;
        }

        internal static Byte[] ToBytes(BitString[] values)
        {
            MemoryStream ms = new MemoryStream();
            foreach (BitString value in values)
            {
                // Unlike the single bit string, no tag byte comes before each item. ReadBitString
                // takes (count + 7) / 8 bytes after the count, so the items stay aligned only
                // while ToByteArray returns that many bytes.
                ms.WriteRawVarint32((UInt32)value.Count);
                ms.WriteRawBytes(value.ToByteArray());
            }

            return ms.ToArray();
        }

        internal static BitString[] ToBitStrings(Byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            List<BitString> result = new List<BitString>();
            // Empty data gives an empty array. A varint cut short by the end of the data throws
            // EndOfStreamException.
            while (ms.Position < ms.Length)
            {
                result.Add(ReadBitString(ms));
            }

            return result.ToArray();
        }

        internal static Byte[] ToBytes(OctetString[] values)
        {
            MemoryStream ms = new MemoryStream();
            foreach (OctetString value in values)
            {
                // Length is the size of the array that ToByteArray returns, so the prefix matches
                // the bytes written after it.
                ms.WriteRawVarint32((UInt32)value.Length);
                ms.WriteRawBytes(value.ToByteArray());
            }

            return ms.ToArray();
        }

        internal static OctetString[] ToOctetStrings(Byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            List<OctetString> result = new List<OctetString>();
            while (ms.Position < ms.Length)
            {
                result.Add(new OctetString(ms.ReadBytes((Int32)ReadVarint32(ms))));
            }

            return result.ToArray();
        }

        internal static Byte[] ToBytes(String[] values)
        {
            MemoryStream ms = new MemoryStream();
            foreach (String value in values)
            {
                Byte[] bytes = Encoding.UTF8.GetBytes(value);
                ms.WriteRawVarint32((UInt32)bytes.Length);
                ms.WriteRawBytes(bytes);
            }

            return ms.ToArray();
        }

        internal static String[] ToStrings(Byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            List<String> result = new List<String>();
            while (ms.Position < ms.Length)
            {
                result.Add(Encoding.UTF8.GetString(ms.ReadBytes((Int32)ReadVarint32(ms))));
            }

            return result.ToArray();
        }

        private static BitString ReadBitString(Stream stream)
        {
            Int32 count = (Int32)ReadVarint32(stream);
            // For example, a count of 17 bits reads 3 bytes.
            return new BitString(stream.ReadBytes((count + 7) / 8), count);
        }

        /// <summary>
        /// Inverse of StreamExtensions.WriteRawVarint32.
        /// </summary>
        private static UInt32 ReadVarint32(Stream stream)
        {
            // Each byte carries seven bits, lowest group first, and a set high bit means more
            // bytes follow. For example, AC 02 gives 0x2C | 2 << 7 = 300.
            UInt32 value = 0;
            for (Int32 shift = 0; ; shift += 7)
            {
                Int32 b = stream.ReadByte();
                if (b < 0)
                {
                    throw new EndOfStreamException();
                }

                value |= (UInt32)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    return value;
                }
            }
        }

        private static void Write(UInt64 value, Byte[] buffer, Int32 offset, Int32 bytesPerItem)
        {
            for (Int32 i = 0; i < bytesPerItem; ++i)
            {
                // Little-endian: byte i takes bits 8i to 8i+7, so 0x1234 at 2 bytes is stored as
                // 34 12, and any higher bytes are dropped.
                buffer[offset + i] = (Byte)(value >> (8 * i));
            }
        }

        private static UInt64 Read(Byte[] buffer, Int32 offset, Int32 bytesPerItem)
        {
            UInt64 value = 0;
            for (Int32 i = 0; i < bytesPerItem; ++i)
            {
                // Bytes beyond bytesPerItem stay zero, so values come back unsigned until ToLongs
                // sign-extends them.
                value |= (UInt64)buffer[offset + i] << (8 * i);
            }

            return value;
        }
    }
}
