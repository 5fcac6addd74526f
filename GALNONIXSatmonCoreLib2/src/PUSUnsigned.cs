/*
 * Represents a PUS unsigned integer of up to 64 bits, masked on construction to the width its PFC
 * stands for. It builds messages, picks a CLR type for ToObject, and converts to double, long and
 * bool. The lossless flag decides whether a rounding conversion returns invalidValue instead of
 * its result, and a value too large for long gives invalidValue either way. IsConversionPossible
 * states the same limits by width, without a value in hand.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2 {
	internal class PUSUnsigned : PUSIntegerBase<UInt64> {
		internal PUSUnsigned(UInt64 value, UInt32 pfc)
			: base(Truncate(value, BitsFromPFC(pfc)), pfc) {
		}

		public override PUSVariantMessage ToMessage() {
			PUSVariantMessage vm = new PUSVariantMessage {
				ptc = (uint)PTC,
				unsigned_value = mValue
			};
			// pfc is written only when the width differs from 64 bits.
			if (PFC != PFCFromBits(64)) {
				vm.pfc = PFC;
			}
			return vm;
		}
		public override PTCEnum PTC {
			get { return PTCEnum.UNSIGNED; }
		}

		public override UInt32 Bits {
			get { return BitsFromPFC(mPFC); }
		}

		/// <summary>
		/// Picks the smallest unsigned CLR type that holds the width: byte, UInt16, UInt32 or
		/// UInt64.
		/// </summary>
		public override object ToObject() {
			if (Bits <= 8) {
				return (byte)mValue;
			} else if (Bits <= 16) {
				return (UInt16)mValue;
			} else if (Bits <= 32) {
				return (UInt32)mValue;
			} else {
				return mValue;
			}
		}

		public override Double ToDouble(Double invalidValue = Double.NaN, bool lossless = false) {
			return ToDouble(mValue, invalidValue, lossless);
		}

		public override Int64 ToLong(long invalidValue = Int64.MinValue, bool lossless = false) {
			return ToLong(mValue, invalidValue, lossless);
		}
		public override Boolean ToBoolean(Boolean invalidValue = false, bool lossless = false) {
			if (lossless) {
				return invalidValue;
			}
			return mValue != 0UL;
		}

		/// <summary>
		/// Under lossless the double is cast back and compared: 2^53 + 1 rounds to 2^53, which
		/// casts back to a different value, so invalidValue is returned.
		/// </summary>
		internal static double ToDouble(UInt64 value,
			double invalidValue = Double.NaN, bool lossless = false) {
			double d = value;
			if (lossless && (UInt64)d != value) {
				return invalidValue;
			}
			return d;
		}

		internal static Int64 ToLong(UInt64 value,
			Int64 invalidValue = Int64.MinValue, bool lossless = false) {
			// Values above Int64.MaxValue give invalidValue whether or not lossless is set.
			if (value > Int64.MaxValue) {
				return invalidValue;
			}
			return (Int64)value;
		}

		/// <summary>
		/// Shifting Int64.MaxValue left by bits and inverting the result leaves the low bits set:
		/// bits 8 gives mask 0xFF, so 0x1234 becomes 0x34. Widths of 64 or more return the value
		/// unchanged.
		/// </summary>
		internal static UInt64 Truncate(UInt64 value, UInt32 bits) {
			if (bits >= 64) {
				return value;
			}
			UInt64 mask = ~((UInt64)Int64.MaxValue << (int)bits);
			return value & mask;
		}

		internal static bool IsConversionPossible(uint pfc, TargetType type, bool lossless) {
			switch (type) {
				case TargetType.String: {
					return true;
				}
				case TargetType.Double: {
					// A double's 53-bit significand holds any value of up to 53 bits exactly.
					return BitsFromPFC(pfc) <= 53 || !lossless;
				}
				case TargetType.Time: {
					return !lossless;
				}
				case TargetType.Duration: {
					return !lossless;
				}
				case TargetType.Long: {
					// Below 64 bits every value fits in a long.
					return BitsFromPFC(pfc) < 64 || !lossless;
				}
				default: {
					return false;
				}
			}
		}
	}
}
