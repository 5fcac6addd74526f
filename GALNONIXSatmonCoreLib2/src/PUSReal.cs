/*
 * Holds a PUS real value, always as a double, with a PFC that names its format: IEEE single, IEEE
 * double or one of two MIL-STD-1750A widths. The PFC affects only size reporting, ToObject and the
 * message, since the value itself is not narrowed on construction. TryReadMessage and ToMessage
 * map to and from the message, with IEEE double as the default when no pfc is present.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2 {
	internal sealed class PUSReal : Variant {
		internal const uint PFC_IEEEFloat = 1;
		internal const uint PFC_IEEEDouble = 2;
		internal const uint PFC_MILSTD1750a_32bit = 3;
		internal const uint PFC_MILSTD1750a_48bit = 4;

		private readonly double mValue;
		private readonly uint mPFC;
		/// <summary>
		/// pfc is not checked here; Bits throws InvalidOperationException later for values outside
		/// 1 to 4.
		/// </summary>
		internal PUSReal(double value, UInt32 pfc) {
			mValue = value;
			mPFC = pfc;
		}

		public override PUSVariantMessage ToMessage() {
			PUSVariantMessage vm = new PUSVariantMessage {
				ptc = (uint)PTC,
				real_value = mValue
			};
			// pfc is omitted for IEEE double, the default TryReadMessage assumes when none is
			// present.
			if (mPFC != PFC_IEEEDouble) {
				vm.pfc = PFC;
			}
			return vm;
		}

		/// <summary>
		/// Returns null when the message carries no real value, so callers can try another type's
		/// reader.
		/// </summary>
		internal static Variant TryReadMessage(PUSVariantMessage message) {
			if (message.real_valueSpecified) {
				var v = message.real_value;
				uint pfc = (message.pfcSpecified ? message.pfc : PFC_IEEEDouble);
				return new PUSReal(v, pfc);
			}
			return null;
		}

		public override PTCEnum PTC {
			get { return PTCEnum.REAL; }
		}

		public override UInt32 PFC {
			get { return mPFC; }
		}

		public override UInt32 Bits {
			get { return BitsFromPFC(mPFC); }
		}

		public override object ToObject() {
			// Only IEEE single narrows to float; the MIL-STD formats come back as double.
			if (PFC == PFC_IEEEFloat) {
				return (Single)mValue;
			} else {
				return mValue;
			}
		}
		public override string ToString() {
			return "PUSReal(" + mValue + ")";
		}
		public override Double ToDouble(
			double invalidValue = Double.NaN, bool lossless = false) {
			return mValue;
		}

		public override Int64 ToLong(
			long invalidValue = Int64.MinValue, bool lossless = false) {
			return ToLong(mValue, invalidValue, lossless);
		}

		/// <summary>
		/// NaN gives invalidValue; otherwise the cast truncates toward zero, e.g. 2.7 gives 2. With
		/// lossless, any fractional part makes the result differ from the input, so 2.7 gives
		/// invalidValue while 3.0 gives 3.
		/// </summary>
		internal static Int64 ToLong(double value, long invalidValue = Int64.MinValue, bool lossless = false) {
			if (Double.IsNaN(value)) {
				return invalidValue;
			}
			Int64 l = (Int64)value;
			if (lossless && l != value) {
				return invalidValue;
			}
			return l;
		}

		/// <summary>
		/// A lossless bool conversion from a real is never possible, so lossless always returns
		/// invalidValue.
		/// </summary>
		public override Boolean ToBoolean(Boolean invalidValue = false, bool lossless = false) {
			if (lossless) {
				return invalidValue;
			}
			// Returns true for a nonzero number, as the integer types do; zero and NaN give false.
			return mValue != 0 && !Double.IsNaN(mValue);
		}

		public override bool Equals(object obj) {
			return this == (obj as PUSReal);
		}
		public override int GetHashCode() {
			return mValue.GetHashCode() * 41
				+ mPFC.GetHashCode();
		}
		/// <summary>
		/// Needs the same PFC and the same value, and treats two NaNs as equal, which double's own
		/// == does not.
		/// </summary>
		public static bool operator ==(PUSReal a, PUSReal b) {
			if (object.ReferenceEquals(a, b)) {
				return true;
			}
			if (object.ReferenceEquals(a, null)
				|| object.ReferenceEquals(b, null)) {
				return false;
			}

			return (a.mPFC == b.mPFC)
				&& ((a.mValue == b.mValue)
					|| (Double.IsNaN(a.mValue) && Double.IsNaN(b.mValue)));
		}
		public static bool operator !=(PUSReal a, PUSReal b) {
			return !(a == b);
		}

		/// <summary>
		/// 4 bytes for IEEE single and 8 for every other pfc, including the 48-bit MIL-STD form.
		/// </summary>
		internal static Int32 BytesFromPFC(UInt32 pfc) {
			if (pfc == PFC_IEEEFloat) {
				return 4;
			} else {
				return 8;
			}
		}

		internal static UInt32 BitsFromPFC(UInt32 pfc) {
			switch (pfc) {
				case PFC_IEEEFloat: {
					return 32;
				}
				case PFC_IEEEDouble: {
					return 64;
				}
				case PFC_MILSTD1750a_32bit: {
					return 32;
				}
				case PFC_MILSTD1750a_48bit: {
					return 48;
				}
				default: {
					throw new InvalidOperationException();
				}
			}
		}

		/// <summary>
		/// Long is allowed only when lossy, matching ToLong, which rejects fractions under
		/// lossless.
		/// </summary>
		internal static bool IsConversionPossible(uint pfc, TargetType type, bool lossless) {
			switch (type) {
				case TargetType.Double: {
					return true;
				}
				case TargetType.String: {
					return true;
				}
				case TargetType.Long: {
					return !lossless;
				}
				default: {
					return false;
				}
			}
		}
	}
}
