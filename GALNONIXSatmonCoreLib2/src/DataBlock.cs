/*
 * Pairs a content hash key with a compressed payload so that blocks can be stored and compared by
 * content. Create turns typed arrays into bytes, compresses them through CompressedData.Create and
 * hashes the result with CreateHashKey. CheckValidity repeats that hash to test a block that was
 * read back. Blocks convert to and from a DataBlockMessage, a flat byte layout with or without a
 * leading hash-type byte, and a "KEY,DATA" text form, each rebuilt by a matching From or Parse
 * method.
 */
using System;
using System.IO;
using com.dalleria.satmon.messages;
using com.dalleria.satmon.messages.archive;

namespace GALNONIX.Satmon.CoreLib2 {
	public class DataBlock {
		public readonly HashKey Key;
		public readonly CompressedData Data;

		public static DataBlock FromMessage(DataBlockMessage message) {
			return new DataBlock(
				HashKey.FromHashAndType(message.hash, message.hash_type),
				CompressedData.FromCompressedBytesAndType(message.data, message.compression)
			);
		}

		/// <summary>
		/// Layout: 20 hash bytes, one compression byte, then the payload to the end; no type byte
		/// is stored, so the type is taken as SHA-1.
		/// </summary>
		public static DataBlock FromByteArraySHA1(byte[] raw) {
			MemoryStream i = new MemoryStream(raw);
			HashTypeEnum type = HashTypeEnum.SHA1;
			byte[] hash = i.ReadBytes(20);
			CompressionEnum compression = (CompressionEnum)i.ReadByte();
			byte[] data = StreamExtensions.ReadAllBytes(i);
			return new DataBlock(HashKey.FromHashAndType(hash, type),
				   CompressedData.FromCompressedBytesAndType(data, compression));
		}

		/// <summary>
		/// Same layout as FromByteArraySHA1 but with one leading hash-type byte; the hash is read
		/// as 20 bytes whatever that type says.
		/// </summary>
		public static DataBlock FromByteArray(byte[] raw)
		{
			MemoryStream i = new MemoryStream(raw);
			HashTypeEnum type = 
				(HashTypeEnum)i.ReadByte();
			byte[] hash = i.ReadBytes(20);
			CompressionEnum compression = (CompressionEnum)i.ReadByte();
			byte[] data = StreamExtensions.ReadAllBytes(i);
			return new DataBlock(HashKey.FromHashAndType(hash, type),
				   CompressedData.FromCompressedBytesAndType(data, compression));
		}

		/// <summary>
		/// Writes the layout FromByteArray reads: type byte, hash, compression byte, payload.
		/// </summary>
		public byte[] ToByteArray() {
			var ms = new MemoryStream();
			ms.WriteByte((byte)Key.HashType);
			ms.WriteRawBytes(Key.Hash);
			ms.WriteByte((byte)Data.Compression);
			ms.WriteRawBytes(Data.Bytes);
			return ms.ToArray();
		}

		public byte[] ToByteArraySHA1() {
			// Refused for other types because this layout has no type byte and its reader assumes
			// SHA-1.
			if (Key.HashType != HashTypeEnum.SHA1) {
				throw new InvalidOperationException();
			}
			var ms = new MemoryStream();
			ms.WriteRawBytes(Key.Hash);
			ms.WriteByte((byte)Data.Compression);
			ms.WriteRawBytes(Data.Bytes);
			return ms.ToArray();
		}

		public DataBlockMessage GetMessage() {
			return new DataBlockMessage {
				hash = Key.Hash,
				hash_type = Key.HashType,
				compression = Data.Compression,
				data = Data.Bytes
			};
		}

		private static void Xchg(ref byte a, ref byte b) {
			byte t = a;
			a = b;
			b = t;
		}
		/// <summary>
		/// Reverses the bytes inside each stride-sized element, e.g. stride 8 swaps positions 0↔7,
		/// 1↔6, 2↔5 and 3↔4 of every 8-byte group; length is expected to be a multiple of stride.
		/// </summary>
		private static void ReverseByteOrder(byte[] data, int offset, int length, int stride) {
			for (int i = 0; i < length; i += stride) {
				for (int j = 0; j < stride / 2; j++) {
					Xchg(ref data[offset + i + j], ref data[offset + i + stride - 1 - j]);
				}
			}
		}

		/// <summary>
		/// Packs the flags least-significant bit first: flag i sets bit (i &amp; 7) of byte i/8, so
		/// 10 flags need 1 + 1 = 2 bytes. The stream holds a leading 1, the flag count as a varint,
		/// then the packed bytes.
		/// </summary>
		public static DataBlock Create(Boolean[] data) {
			MemoryStream ms = new MemoryStream();
			byte[] buffer = new Byte[(data.Length >> 3) + (((data.Length & 7) == 0) ? 0 : 1)];
			for (int i = 0; i < data.Length; i++) {
				if (data[i]) {
					buffer[i / 8] |= (byte)(1 << (i & 7));
				}
			}
			ms.WriteByte(1);
			ms.WriteRawVarint32((uint)data.Length);
			ms.Write(buffer, 0, buffer.Length);
			return Create(ms.ToArray());
		}
		public static DataBlock Create(Double[] data) {
			byte[] bytes = new Byte[data.Length * 8];
			Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
			// Each double's 8 bytes are reversed after the native-order copy, which on a
			// little-endian machine stores them big-endian; the other numeric overloads keep
			// native order.
			ReverseByteOrder(bytes, 0, bytes.Length, 8);
			return Create(bytes);
		}
		public static DataBlock Create(Single[] data) {
			byte[] bytes = new Byte[data.Length * 4];
			Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
			return Create(bytes);
		}
		public static DataBlock Create(Int64[] data) {
			byte[] bytes = new Byte[data.Length * 8];
			Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
			return Create(bytes);
		}
		public static DataBlock Create(Int32[] data) {
			byte[] bytes = new Byte[data.Length * 4];
			Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
			return Create(bytes);
		}

		/// <summary>
		/// The key is taken over the scheme byte and the compressed bytes, so it follows the stored
		/// form rather than the original data.
		/// </summary>
		public static DataBlock Create(byte[] data) {
			CompressedData cd = CompressedData.Create(data);
			return new DataBlock(cd.CreateHashKey(), cd);
		}

		private DataBlock(HashKey key, CompressedData data) {
			Key = key;
			Data = data;
		}

		/// <summary>
		/// Recomputes with the default SHA-1 type, so a key of any other type never matches.
		/// </summary>
		public bool CheckValidity() {
			HashKey k = Data.CreateHashKey();
			return k == Key;
		}

		/// <summary>
		/// Same reference or both null is equal, exactly one null is unequal, otherwise key and
		/// data must both match.
		/// </summary>
		public static bool operator ==(DataBlock a, DataBlock b) {
			if (object.ReferenceEquals(a, b)) {
				return true;
			}
			if (object.ReferenceEquals(a, null)
				|| object.ReferenceEquals(b, null)) {
				return false;
			}
			return a.Key == b.Key
				&& a.Data == b.Data;
		}

		public static bool operator !=(DataBlock a, DataBlock b) {
			return !(a == b);
		}

		public override bool Equals(object obj) {
			return this == (obj as DataBlock);
		}

		/// <summary>
		/// Key alone is enough, since equal blocks have equal keys.
		/// </summary>
		public override int GetHashCode() {
			return Key.GetHashCode();
		}

		public override string ToString() {
			return Key.ToString() + "," + Data.ToString();
		}

		/// <summary>
		/// Reads the "KEY,DATA" form that ToString writes; the hex parts contain no comma, so
		/// exactly two pieces are expected.
		/// </summary>
		public static DataBlock Parse(string text) {
			string[] split = text.Split(new[] { ',' });
			if (split.Length != 2) {
				throw new ArgumentException();
			}
			HashKey hashkey = HashKey.Parse(split[0]);
			CompressedData data = CompressedData.Parse(split[1]);
			return new DataBlock(hashkey, data);
		}
	}
}
