/*
 * Holds a byte payload together with the compression scheme that produced it: none, zlib-framed
 * deflate or gzip. Create compresses input, picking the scheme by size when none is given, and
 * Decompress reverses it. Parse and ToString round-trip a "SCHEME:HEX" text form. The payload
 * array is never handed out directly, because factories build or copy their arrays and Bytes
 * returns a copy, so a value cannot change after construction. CreateHashKey hashes the scheme
 * byte plus the payload, which is how DataBlock derives its content key.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2 {
	/// <summary>
	/// default(CompressedData), which Empty returns, has a null payload and NONE; IsEmpty tells it
	/// apart from a zero-length payload.
	/// </summary>
	public struct CompressedData {
		/// <summary>
		/// Accepts "SCHEME:HEX" as ToString writes it, or bare hex meaning NONE; e.g. "GZIP:1F8B"
		/// gives bytes {0x1F, 0x8B} with GZIP. The hex is taken as already-compressed bytes and is
		/// not decompressed or checked, and Enum.Parse throws on an unknown scheme name.
		/// </summary>
		public static CompressedData Parse(string chars) {
			chars = chars.Trim();
			string[] split = chars.Split(new[] { ':' });
			CompressionEnum c;
			if (split.Length == 1) {
				c = CompressionEnum.NONE;
				chars = split[0];
			} else if (split.Length == 2) {
				c = (CompressionEnum)Enum.Parse(
					typeof(CompressionEnum), split[0]);
				chars = split[1];
			} else {
				throw new ArgumentException();
			}
			// Two hex digits make one byte, so an odd count can't be decoded; "ABC" throws.
			if (chars.Length % 2 != 0) {
				throw new ArgumentException();
			}
			byte[] bytes = new Byte[chars.Length / 2];
			for (int i = 0; i < bytes.Length; i++) {
				bytes[i] = byte.Parse(chars.Substring(i * 2, 2),
					NumberStyles.HexNumber);
			}
			return new CompressedData(bytes, c);
		}

		private static class Constants {
			public static readonly byte[] ZeroByteArray = new byte[0];
		}
		/// <summary>
		/// Null only for Empty or default values; the constructor forces NONE for a null array so
		/// every empty value compares equal.
		/// </summary>
		private readonly byte[] mBytes;
		public readonly CompressionEnum Compression;
		public static CompressedData Empty {
			get { return new CompressedData(); }
		}
		/// <summary>
		/// Hashes the scheme byte followed by the payload, e.g. NONE with {0xAB} hashes
		/// {(byte)NONE, 0xAB}, so the same bytes under another scheme get a different key; Empty
		/// hashes a single byte.
		/// </summary>
		public HashKey CreateHashKey(
			HashTypeEnum type = HashTypeEnum.SHA1) {
			byte[] cb = Bytes;
			byte[] data = new Byte[Bytes.Length + 1];
			data[0] = (byte)Compression;
			Array.Copy(cb, 0, data, 1, cb.Length);
			return HashKey.Create(data, type);
		}

		public static CompressedData FromCompressedBytesAndType(
			byte[] compressedBytes, CompressionEnum compression) {
			return new CompressedData(
				(byte[])compressedBytes.Clone(), compression);
		}

		/// <summary>
		/// Null gives Empty; a 31-byte array is kept as NONE, while a 32-byte one is gzipped.
		/// </summary>
		public static CompressedData Create(byte[] uncompressedBytes) {
			if (uncompressedBytes == null) {
				return Empty;
			}
			if (uncompressedBytes.Length < 32) {
				return Create(uncompressedBytes, CompressionEnum.NONE);
			} else {
				return Create(uncompressedBytes, CompressionEnum.GZIP);
			}
		}

		public static CompressedData Create(byte[] uncompressedBytes,
			int index, int count, CompressionEnum c) {
			if (uncompressedBytes == null) {
				return Empty;
			}
			MemoryStream ms = new MemoryStream();
			Stream zs = null;
			switch (c) {
				case CompressionEnum.NONE: {
					// NONE copies only the requested slice, so later changes to the caller's array
					// don't reach this value.
					byte[] b = new Byte[count];
					Array.Copy(uncompressedBytes, index, b, 0, count);
					return new CompressedData(b, CompressionEnum.NONE);
				}

				case CompressionEnum.DEFLATE: {
					// zlib header
					ms.WriteByte(0x78);
					ms.WriteByte(0x9c);
					// Decompress skips exactly two bytes before inflating, so this prefix and that
					// skip must stay in step.
					zs = new DeflateStream(ms, CompressionMode.Compress);
					break;
				}

				case CompressionEnum.GZIP: {
					zs = new GZipStream(ms, CompressionMode.Compress);
					break;
				}
				default: {
					throw new NotSupportedException();
				}
			}
			zs.Write(uncompressedBytes, index, count);
			// Closing flushes the compressor's last block into ms; MemoryStream.ToArray still
			// works after the stream is closed.
			zs.Close();
			return new CompressedData(ms.ToArray(), c);
		}

		public static CompressedData Create(byte[] uncompressedBytes,
			CompressionEnum compression) {
			// Null input passes count 0 and returns Empty through the overload above.
			return Create(uncompressedBytes, 0,
				uncompressedBytes == null ? 0 : uncompressedBytes.Length, compression);
		}
		/// <summary>
		/// A null array forces NONE whatever scheme is passed.
		/// </summary>
		private CompressedData(byte[] bytes, CompressionEnum compression) {
			mBytes = bytes;
			if (bytes != null) {
				Compression = compression;
			} else {
				Compression = CompressionEnum.NONE;
			}
		}

		/// <summary>
		/// Returns a fresh copy on each call so callers can't alter the stored payload; Empty
		/// returns the shared zero-length array.
		/// </summary>
		public byte[] Bytes {
			get {
				if (mBytes == null) {
					return Constants.ZeroByteArray;
				}
				return (byte[])mBytes.Clone();
			}
		}
		public bool IsEmpty {
			get { return mBytes == null; }
		}
		/// <summary>
		/// Empty and zero-length payloads decompress to zero bytes; NONE returns a copy of the
		/// stored bytes.
		/// </summary>
		public byte[] Decompress() {
			if (IsEmpty) {
				return Constants.ZeroByteArray;
			}
			switch (Compression) {
				case CompressionEnum.NONE: {
					return Bytes;
				}

				case CompressionEnum.DEFLATE: {
					if (Bytes.Length == 0) {
						return Bytes;
					}
					MemoryStream ms = new MemoryStream(Bytes);
					// Skip the two header bytes that Create wrote, then inflate the rest.
					ms.ReadByte();
					ms.ReadByte();
					return StreamExtensions.ReadAllBytes(
						new DeflateStream(ms, CompressionMode.Decompress, true));
				}
				case CompressionEnum.GZIP: {
					if (Bytes.Length == 0) {
						return Bytes;
					}
					return StreamExtensions.ReadAllBytes(new GZipStream(new MemoryStream(Bytes),
						CompressionMode.Decompress, true));
				}
				default: {
					throw new InvalidOperationException();
				}
			}
		}

		public static bool operator !=(CompressedData a, CompressedData b) {
			return !(a == b);
		}
		/// <summary>
		/// Compares the scheme, then the contents through Bytes; because Bytes maps null to zero
		/// length, Empty equals a NONE value with a zero-length payload such as Parse("NONE:").
		/// </summary>
		public static bool operator ==(CompressedData a, CompressedData b) {
			if (a.Compression != b.Compression) {
				return false;
			}
			byte[] ab = a.Bytes;
			byte[] bb = b.Bytes;
			if (ab.Length != bb.Length) {
				return false;
			}
			for (int i = 0; i < ab.Length; i++) {
				if (ab[i] != bb[i]) {
					return false;
				}
			}
			return true;
		}
		public override bool Equals(object obj) {
			if (!(obj is CompressedData)) {
				return false;
			}
			return this == (CompressedData)obj;
		}

		/// <summary>
		/// Starts from the scheme's hash and folds each byte as h*41+b, wrapping on overflow in the
		/// default unchecked context; it uses the same inputs as ==, so equal values hash alike.
		/// </summary>
		public override int GetHashCode() {
			int h = Compression.GetHashCode();
			byte[] b = Bytes;
			for (int i = 0; i < b.Length; i++) {
				h *= 41;
				h += b[i].GetHashCode();
			}
			return h;
		}

		/// <summary>
		/// Writes SCHEME, a colon and uppercase two-digit hex, the form Parse reads back.
		/// </summary>
		public override string ToString() {
			byte[] bytes = Bytes;
			StringBuilder sb = new StringBuilder(bytes.Length * 2 + 5);
			sb.Append(Compression);
			sb.Append(":");
			foreach (byte b in bytes) {
				sb.Append(b.ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
