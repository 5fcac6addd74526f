/*
 * Holds a signed integer variant whose value is cut to the width given by its PFC at construction,
 * using Truncate with the bit count from BitsFromPFC. The stored value then feeds message output,
 * boxing in the narrowest signed type, and conversions to double, long and boolean.
 * IsConversionPossible reports which target types those conversions allow.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2 {
	internal sealed class PUSSigned : PUSIntegerBase<Int64> {
		internal PUSSigned(Int64 value, UInt32 pfc)
			: base(Truncate(value, BitsFromPFC(pfc)), pfc) {
		}

		public override PUSVariantMessage ToMessage() {
			PUSVariantMessage vm = new PUSVariantMessage {
				ptc = (uint)PTC,
				signed_value = mValue
			};
			// A 64-bit width is the default and is left out of the message; any other width writes
			// the pfc.
			if (PFC != PFCFromBits(64)) {
				vm.pfc = PFC;
			}
			return vm;
		}

		public override PTCEnum PTC {
			get { return PTCEnum.SIGNED; }
		}

		public override UInt32 Bits {
			get { return BitsFromPFC(mPFC); }
		}

		public override object ToObject() {
			if (Bits <= 8) {
				return (sbyte)mValue;
			} else if (Bits <= 16) {
				return (Int16)mValue;
			} else if (Bits <= 32) {
				return (Int32)mValue;
			} else {
				return mValue;
			}
		}

		public override Double ToDouble(double invalidValue = Double.NaN, bool lossless = false) {
			return ToDouble(mValue, invalidValue, lossless);
		}
		internal static Double ToDouble(Int64 value,
			double invalidValue = Double.NaN, bool lossless = false) {
			Double d = value;
			// Converting back catches rounding. For example, 2^53+1 becomes 2^53 as a double, so
			// with lossless set invalidValue is returned.
			if (lossless && (Int64)d != value) {
				return invalidValue;
			}
			return d;
		}

		public override Int64 ToLong(long invalidValue = Int64.MinValue, bool lossless = false) {
			return mValue;
		}
		public override Boolean ToBoolean(Boolean invalidValue = false, bool lossless = false) {
			// A lossless request always gives invalidValue; otherwise any nonzero value is true.
			if (lossless) {
				return invalidValue;
			}

			return mValue != 0L;
		}

		internal static Int64 Truncate(Int64 value, UInt32 bits) {
			// The mask keeps bits-1 low bits. For example, bits 8 gives a mask of 0x7F.
			UInt32 signBit = bits - 1;
			Int64 mask = ~(Int64.MaxValue << (int)signBit);
			// At 64 bits the mask is Int64.MaxValue, so both branches leave the value unchanged.
			if (value >= 0) {
				// zero out sign bit and bits greater than bits
				return value & mask;
			} else {
				//set sign bit
				return value | ~mask;
			}
		}

		internal static bool IsConversionPossible(uint pfc, TargetType type, bool lossless) {
			switch (type) {
				case TargetType.String: {
					return true;
				}
				case TargetType.Double: {
					// A double holds 53 bits of mantissa exactly, so wider values are lossless
					// only if lossless is not required.
					return BitsFromPFC(pfc) <= 53 || !lossless;
				}
				case TargetType.Time: {
					return !lossless;
				}
				case TargetType.Duration: {
					return !lossless;
				}
				case TargetType.Long: {
					return true;
				}
				default: {
					return false;
				}
			}
		}
	}
}
