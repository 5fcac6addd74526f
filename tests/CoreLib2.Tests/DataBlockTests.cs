/*
 * Tests the content-addressed data blocks: a block's SHA-1 key, its compressed payload and the
 * byte, string and protobuf-message forms that rebuild an equal block. CompressedData and HashKey
 * are tested on their own too. Payload is 100 bytes repeating 0 to 6, long and regular enough that
 * the automatic choice of compression picks GZIP.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using com.dalleria.satmon.messages;
using com.dalleria.satmon.messages.archive;
using GALNONIX.Satmon.CoreLib2;
using ProtoBuf;
using Xunit;

namespace CoreLib2.Tests
{
    public class DataBlockTests
    {
        private static readonly byte[] Payload = Enumerable.Range(0, 100).Select(i => (byte)(i % 7)).ToArray();

        [Fact]
        public void ByteFormsCarryTypeHashCompressionAndPayload()
        {
            // Create takes the key from the bytes and chooses the compression itself; for these
            // 100 bytes that is GZIP, as the next asserts expect.
            DataBlock block = DataBlock.Create(Payload);

            byte[] raw = block.ToByteArray();
            byte[] rawSHA1 = block.ToByteArraySHA1();

            // The full form is one hash-type byte, the 20-byte SHA-1 key at 1 to 20, the
            // compression byte at 21 and then the compressed bytes; the SHA1 form is the same
            // bytes without the leading type byte.
            Assert.Equal((byte)HashTypeEnum.SHA1, raw[0]);
            Assert.Equal(block.Key.Hash, raw[1..21]);
            Assert.Equal((byte)CompressionEnum.GZIP, raw[21]);
            Assert.Equal(raw[1..], rawSHA1);
            Assert.Equal(block, DataBlock.FromByteArray(raw));
            Assert.Equal(block, DataBlock.FromByteArraySHA1(rawSHA1));
            Assert.Equal(Payload, DataBlock.FromByteArray(raw).Data.Decompress());
            // Ten bytes hold only part of the key, so reading stops short of the stream's end.
            Assert.Throws<EndOfStreamException>(() => DataBlock.FromByteArraySHA1(rawSHA1[..10]));
        }

        [Fact]
        public void StringAndMessageFormsRoundTrip()
        {
            DataBlock block = DataBlock.Create(new byte[] { 1, 2, 3 });

            string text = block.ToString();
            DataBlockMessage message = block.GetMessage();
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, message);
            stream.Position = 0;

            // Three bytes are below the 32-byte size at which Create starts to compress, so the
            // payload stays NONE and prints as hex after the key and a comma.
            Assert.Equal(block.Key + ",NONE:010203", text);
            Assert.Equal(block, DataBlock.Parse(text));
            Assert.Equal(block, DataBlock.FromMessage(Serializer.Deserialize<DataBlockMessage>(stream)));
            // Text without the key part cannot be parsed into a block.
            Assert.Throws<ArgumentException>(() => DataBlock.Parse("NONE:01"));
        }

        [Fact]
        public void CheckValidityFindsATamperedBlock()
        {
            byte[] raw = DataBlock.Create(Payload).ToByteArray();
            // Flipping the lowest bit of the last byte leaves the stored key unchanged but alters
            // the bytes it was computed from, so the validity check must fail.
            raw[^1] ^= 1;

            Assert.True(DataBlock.Create(Payload).CheckValidity());
            Assert.False(DataBlock.FromByteArray(raw).CheckValidity());
        }

        [Fact]
        public void TypedCreatesLayOutTheirValues()
        {
            // Only the first three bytes of the 300 booleans are checked; 0xAC 0x02 is 300 as a
            // base-128 varint.
            Assert.Equal(new byte[] { 1, 0xAC, 0x02 }, DataBlock.Create(new bool[300]).Data.Decompress()[..3]);
            // A double is laid out big-endian (1.0 is 0x3FF0 followed by six zero bytes), while
            // the int on the next line is little-endian.
            Assert.Equal(new byte[] { 0x3F, 0xF0, 0, 0, 0, 0, 0, 0 }, DataBlock.Create(new[] { 1.0 }).Data.Decompress());
            Assert.Equal(new byte[] { 1, 0, 0, 0 }, DataBlock.Create(new[] { 1 }).Data.Decompress());
        }

        [Theory]
        [InlineData(CompressionEnum.NONE)]
        [InlineData(CompressionEnum.DEFLATE)]
        [InlineData(CompressionEnum.GZIP)]
        public void CompressedDataRoundTrips(CompressionEnum compression)
        {
            CompressedData data = CompressedData.Create(Payload, compression);

            Assert.Equal(compression, data.Compression);
            Assert.Equal(Payload, data.Decompress());
            Assert.Equal(data, CompressedData.Parse(data.ToString()));
            Assert.StartsWith(compression + ":", data.ToString());
            Assert.Equal(compression == CompressionEnum.NONE, data.Bytes.SequenceEqual(Payload));
            // The overload with offset 1 and count 2 compresses only bytes 2 and 3 of the source.
            Assert.Equal(new byte[] { 2, 3 }, CompressedData.Create(new byte[] { 1, 2, 3, 4 }, 1, 2, compression).Decompress());
        }

        [Fact]
        public void CompressedDataChoosesAndParses()
        {
            // 31 bytes stay uncompressed and 32 bytes get GZIP, which marks the size threshold of
            // the automatic choice.
            Assert.Equal(CompressionEnum.NONE, CompressedData.Create(new byte[31]).Compression);
            Assert.Equal(CompressionEnum.GZIP, CompressedData.Create(new byte[32]).Compression);
            // DEFLATE output starts with the standard zlib header, not raw deflate data.
            Assert.Equal(new byte[] { 0x78, 0x9C }, CompressedData.Create(Payload, CompressionEnum.DEFLATE).Bytes[..2]);
            Assert.True(CompressedData.Create(null).IsEmpty);
            Assert.Empty(CompressedData.Empty.Decompress());
            // Parse trims surrounding whitespace and treats bare hex as NONE, while an odd hex
            // digit count or a second colon is rejected.
            Assert.Equal(CompressedData.Create(new byte[] { 0xAB }, CompressionEnum.NONE), CompressedData.Parse(" AB "));
            Assert.Throws<ArgumentException>(() => CompressedData.Parse("ABC"));
            Assert.Throws<ArgumentException>(() => CompressedData.Parse("NONE:AB:CD"));
        }

        [Fact]
        public void HashKeyIsSHA1OfTheBytes()
        {
            HashKey key = HashKey.Create(Payload);
            string hex = Convert.ToHexString(SHA1.HashData(Payload));

            // The text form is "SHA1:" followed by upper-case hex; Parse also accepts the bare
            // hex.
            Assert.Equal("SHA1:" + hex, key.ToString());
            Assert.Equal(key, HashKey.Parse(key.ToString()));
            Assert.Equal(key, HashKey.Parse(hex));
            Assert.Equal(key, HashKey.FromMessage(key.GetMessage()));
            Assert.NotEqual(key, HashKey.Create(new byte[0]));
        }

        /// <summary>
        /// The first case is 2 bytes and the second is 21 bytes; both are rejected because a SHA-1
        /// key is 20 bytes.
        /// </summary>
        [Theory]
        [InlineData("SHA1:0102")]
        [InlineData("00112233445566778899AABBCCDDEEFF0011223344")]
        public void HashKeyParseRejectsWrongLength(string text)
        {
            Assert.Throws<ArgumentException>(() => HashKey.Parse(text));
        }
    }
}
