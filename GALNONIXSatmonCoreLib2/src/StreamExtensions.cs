using System;
using System.IO;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Stream helpers; the extension methods read and write raw bytes and protobuf varints.
    /// </summary>
    static class StreamExtensions
    {
        /// <summary>
        /// Reads exactly count bytes; a stream that ends first throws EndOfStreamException.
        /// </summary>
        public static Byte[] ReadBytes(this Stream stream, Int32 count)
        {
            Byte[] buffer = new Byte[count];
            if (ReadAllBytesInto(stream, buffer) != count)
            {
                throw new EndOfStreamException();
            }

            return buffer;
        }

        /// <summary>
        /// Writes the bytes as they are, with no length prefix.
        /// </summary>
        public static void WriteRawBytes(this Stream stream, Byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Protobuf base-128 varint: seven bits a byte, least significant group first, with the
        /// high bit set on every byte but the last.
        /// </summary>
        public static void WriteRawVarint32(this Stream stream, UInt32 value)
        {
            while (value >= 0x80u)
            {
                stream.WriteByte((Byte)(value | 0x80u));
                value >>= 7;
            }

            stream.WriteByte((Byte)value);
        }

        /// <summary>
        /// Reads until the buffer is full or the stream ends; the count returned is below the
        /// buffer length only when the stream ended early.
        /// </summary>
        public static Int32 ReadAllBytesInto(Stream stream, Byte[] buffer)
        {
            Int32 offset = 0;

            while (offset != buffer.Length)
            {
                Int32 read = stream.Read(
                    buffer,
                    offset,
                    buffer.Length - offset);

                if (read <= 0)
                {
                    // Stream has ended.
                    break;
                }

                offset += read;
            }

            return offset;
        }

        public static Byte[] ReadAllBytes(Stream stream)
        {
            Byte[] buffer = new Byte[4096];

            return ReadAllBytes(stream, ref buffer);
        }

        /// <summary>
        /// The buffer doubles whenever it is full, and is resized at the end to the byte count
        /// read, so the caller's reference points at the result.
        /// </summary>
        public static Byte[] ReadAllBytes(Stream stream, ref Byte[] buffer)
        {
            Int32 offset = 0;

            while (true)
            {
                if (offset == buffer.Length)
                {
                    // A zero-length buffer stays zero when doubled, so the read asks for no bytes
                    // and the loop stops at once.
                    Array.Resize<Byte>(ref buffer, buffer.Length * 2);
                }

                Int32 read = stream.Read(
                    buffer,
                    offset,
                    buffer.Length - offset);

                if (read <= 0)
                {
                    // Stream has ended.
                    break;
                }

                offset += read;
            }

            Array.Resize(ref buffer, offset);
            return buffer;
        }
    }
}
