/*
 * Represents a PUS enumerated value: an unsigned number up to 32 bits wide whose PFC is its bit
 * width. The allowed widths are 1 to 16, 24 and 32, checked by ValidatePFC, and the value is
 * masked to that width on construction. Helpers map between PFC, bits and bytes, infer a width
 * from a .NET enum's underlying type, and state which conversions are allowed.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2 {
	internal sealed class PUSEnumerated : VariantBase<UInt32> {
		internal const uint PFCEnumerated_32bit = 32;

		private readonly uint mPFC;
		/// <summary>
		/// The base initializer masks the value to pfc bits before ValidatePFC runs, e.g. 0x1FF
		/// with pfc 8 stores 0xFF; an invalid pfc then throws.
		/// </summary>
		internal PUSEnumerated(UInt32 value, UInt32 pfc)
			: base((UInt32)PUSUnsigned.Truncate(value, pfc)) {

			ValidatePFC(pfc);
			mPFC = pfc;
		}


		public override PUSVariantMessage ToMessage() {
			PUSVariantMessage vm = new PUSVariantMessage {
				ptc = (uint)PTC,
				enumerated_value = mValue
			};
			// 32 bits is the default width, so pfc is written only for other widths.
			if (mPFC != PFCEnumerated_32bit) {
				vm.pfc = PFC;
			}
			return vm;
		}

		public override PTCEnum PTC {
			get { return PTCEnum.ENUMERATED; }
		}

		public override UInt32 Bits {
			get { return PFC; }
		}

		/// <summary>
		/// Picks the smallest CLR type that holds the width: up to 8 bits gives byte, up to 16
		/// gives UInt16, and 24 or 32 gives uint.
		/// </summary>
		public override object ToObject() {
			if (Bits <= 8) {
				return (byte)mValue;
			} else if (Bits <= 16) {
				return (UInt16)mValue;
			} else {
				return mValue;
			}
		}

		public override UInt32 PFC {
			get { return mPFC; }
		}

		/// <summary>
		/// A UInt32 fits exactly in both long and double, so invalidValue and lossless are never
		/// needed.
		/// </summary>
		public override Int64 ToLong(long invalidValue = Int64.MinValue, bool lossless = false) {
			return mValue;
		}
		public override Double ToDouble(double invalidValue = Double.NaN, bool lossless = false) {
			return mValue;
		}

		internal static void ValidatePFC(UInt32 pfc) {
			if (pfc >= 1 && pfc <= 16) {
				return;
			}
			switch (pfc) {
				case 24: {
					return;
				}

				case PFCEnumerated_32bit: {
					return;
				}

				default: {
					throw new ArgumentException("PFC not valid for PTC ENUMERATED");
				}
			}
		}
		internal static UInt32 PFCFromBits(UInt32 bits) {
			return bits;
		}
		internal static UInt32 BitsFromPFC(UInt32 pfc) {
			return pfc;
		}

		/// <summary>
		/// Rounds up to whole bytes: pfc 12 gives 1 + 1 = 2 and pfc 24 gives 3.
		/// </summary>
		internal static Int32 BytesFromPFC(UInt32 pfc) {
			return (Int32)pfc / 8 + (((pfc & 7) == 0) ? 0 : 1);
		}
		/// <summary>
		/// Type.GetTypeCode on an enum type reports its underlying integer type, so a byte-backed
		/// enum gets 8 bits and an int-backed one gets 32.
		/// </summary>
		internal static UInt32 InferPFC(Enum value) {
			switch (Type.GetTypeCode(value.GetType())) {
				case TypeCode.Byte:
				case TypeCode.SByte: {
					return 8;
				}

				case TypeCode.Int16:
				case TypeCode.UInt16: {
					return 16;
				}

				case TypeCode.Int32:
				case TypeCode.UInt32: {
					return PFCEnumerated_32bit;
				}

				case TypeCode.Int64:
				case TypeCode.UInt64: {
					throw new ArgumentException("64bit enums not supported by PUS");
				}

				default: {
					throw new ArgumentException();
				}
			}
		}

		/// <summary>
		/// The result depends only on the target type; pfc and lossless don't change it.
		/// </summary>
		internal static bool IsConversionPossible(uint pfc, TargetType type, bool lossless) {
			switch (type) {
				case TargetType.String: {
					return true;
				}
				case TargetType.Double: {
					return true;
				}
				case TargetType.Time: {
					return false;
				}
				case TargetType.Duration: {
					return false;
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
