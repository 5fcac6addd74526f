/*
 * Stores an array of booleans as a BitString with one bit per element, reported as PTC BOOLEAN
 * with PFC 0. VariantAt reads elements back one at a time as boolean variants, and ToMessage
 * serialises the whole bit string with BulkSerialization. Conversion checks reuse the
 * single-boolean rules of PUSBoolean.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2 {
	internal sealed class PUSBooleanArray : VariantArray {
		private readonly BitString mValue;

		public override int Count {
			get { return mValue.Count; }
		}

		public override PTCEnum PTC {
			get { return PTCEnum.BOOLEAN; }
		}

		public override UInt32 PFC {
			get { return 0; }
		}

		public override UInt32 ElementBits {
			get { return 1; }
		}

		/// <summary>
		/// Wraps the bit at index as a variant of its own.
		/// </summary>
		protected override Variant VariantAt(int index) {
			return Variant.Create(mValue[index]);
		}
		protected override PUSVariantArrayMessage ToMessage() {
			return new PUSVariantArrayMessage {
				ptc = PTC,
				data = BulkSerialization.ToBytes(mValue),
			};
		}
		internal override bool IsConversionPossible(UInt32 pfc, TargetType type, bool lossless) {
			return PUSBoolean.IsConversionPossible(pfc, type, lossless);
		}

		// factories
		public static new PUSBooleanArray FromDataBlock(DataBlock block) {
			// Casts whatever the base decoder returns, so a block that holds another array type
			// throws InvalidCastException here.
			return (PUSBooleanArray)VariantArray.FromDataBlock(block);
		}
		public static PUSBooleanArray FromFlags(params Boolean[] values) {
			return new PUSBooleanArray(BitString.Create(values));
		}

		// construction
		internal PUSBooleanArray(BitString values) {
			mValue = values;
		}

		internal PUSBooleanArray(Byte[] data, Int32 count)
			: this(new BitString(data, count)) {
		}

		// overrides
		public override String ToString() {
			return "POSBooleanArray(" + mValue + ")";
		}

		/// <summary>
		/// Equal only to another PUSBooleanArray whose bit string compares equal under BitString's
		/// ==.
		/// </summary>
		public override Boolean Equals(Object obj) {
			PUSBooleanArray a = obj as PUSBooleanArray;
			return a != null && mValue == a.mValue;
		}

		public override Int32 GetHashCode() {
			return mValue.GetHashCode();
		}
	}
}
