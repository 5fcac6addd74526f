using System;
using System.IO;

namespace GALNONIX.Satmon.CoreLib2
{
    sealed class StreamUtils
    {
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
