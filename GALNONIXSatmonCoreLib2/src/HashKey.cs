/*
 * Identifies content by a hash value plus its hash type, and SHA-1 is the only type Create can
 * compute. Keys cannot be changed after construction: factories copy or freshly compute the array
 * and Hash returns a copy. ==, GetHashCode and ToString all work on the type and the raw hash
 * bytes, and Parse reads back the "TYPE:HEX" text that ToString produces.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using com.dalleria.satmon.messages;
using com.dalleria.satmon.messages.archive;

namespace GALNONIX.Satmon.CoreLib2 {
	public struct HashKey {
		/// <summary>
		/// ThreadStatic gives each thread its own hasher, since one hash object must not be used by
		/// two threads at once; the field starts null on every thread, so Create initialises it
		/// lazily.
		/// </summary>
		[ThreadStatic]
		private static SHA1CryptoServiceProvider sSHA1Hasher;

		public readonly HashTypeEnum HashType;
		private readonly byte[] mHash;
		public static HashKey FromMessage(HashKeyMessage message) {
			return FromHashAndType(message.hash, message.hash_type);
		}

		public HashKeyMessage GetMessage() {
			return new HashKeyMessage {
				hash = (byte[])mHash.Clone(),
				hash_type = HashType
			};
		}

		public static HashKey FromHashAndType(
			byte[] hash, HashTypeEnum hashType) {
			return new HashKey((byte[])hash.Clone(), hashType);
		}
		/// <summary>
		/// Bare hex means SHA1; a type prefix such as "SHA1:" must be followed by 40 hex digits.
		/// The length check fixes every parsed key at 20 bytes whatever the type.
		/// </summary>
		public static HashKey Parse(string chars) {
			chars = chars.Trim();
			string[] split = chars.Split(new[] { ':' });
			HashTypeEnum type;
			if (split.Length == 1) {
				type = HashTypeEnum.SHA1;
				chars = split[0];
			} else {
				type = (HashTypeEnum)Enum.Parse(
					typeof(HashTypeEnum), split[0]);
				chars = split[1];
			}
			if (chars.Length != 40) {
				throw new ArgumentException();
			}
			byte[] bytes = new Byte[20];
			for (int i = 0; i < bytes.Length; i++) {
				bytes[i] = byte.Parse(chars.Substring(i * 2, 2),
					NumberStyles.HexNumber);
			}
			return new HashKey(bytes, type);
		}

		/// <summary>
		/// Throws ArgumentException for every type other than SHA1.
		/// </summary>
		public static HashKey Create(byte[] bytes, HashTypeEnum type = HashTypeEnum.SHA1) {
			if (type == HashTypeEnum.SHA1) {
				if (sSHA1Hasher == null) {
					sSHA1Hasher = new SHA1CryptoServiceProvider();
				}
				byte[] hash = sSHA1Hasher.ComputeHash(bytes);
				return new HashKey(hash, HashTypeEnum.SHA1);
			}
			throw new ArgumentException();
		}

		private HashKey(byte[] hash, HashTypeEnum type) {
			mHash = hash;
			HashType = type;
		}

		public byte[] Hash {
			get { return (byte[])mHash.Clone(); }
		}

		public static bool operator !=(HashKey a, HashKey b) {
			return !(a == b);
		}

		public static bool operator ==(HashKey a, HashKey b) {
			if (a.HashType != b.HashType) {
				return false;
			}
			if (a.mHash.Length != b.mHash.Length) {
				return false;
			}
			for (int i = 0; i < a.mHash.Length; i++) {
				if (a.mHash[i] != b.mHash[i]) {
					return false;
				}
			}
			return true;
		}

		public override bool Equals(object obj) {
			if (!(obj is HashKey)) {
				return false;
			}
			return this == (HashKey)obj;
		}

		/// <summary>
		/// Same fold as CompressedData: start from the type's hash, then h*41+b for each hash byte.
		/// </summary>
		public override int GetHashCode() {
			int h = HashType.GetHashCode();
			for (int i = 0; i < mHash.Length; i++) {
				h *= 41;
				h += mHash[i].GetHashCode();
			}
			return h;
		}

		public override string ToString() {
			StringBuilder sb = new StringBuilder(mHash.Length * 2 + 04);
			sb.Append(HashType);
			sb.Append(":");
			foreach (byte b in mHash) {
				sb.Append(b.ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
