/*
 * Wraps a BitString as a PUS bit-string variant whose PFC and Bits are both its bit count.
 */
using System;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2 {
	internal sealed class PUSBitString : VariantBase<BitString> {
		internal PUSBitString(BitString value)
			: base(value) {
		}

		/// <summary>
		/// pfc is sent only when the bit count isn't a whole number of bytes: 16 bits sends none,
		/// while 13 bits sends pfc 13.
		/// </summary>
		public override PUSVariantMessage ToMessage() {
			PUSVariantMessage vm = new PUSVariantMessage {
				ptc = (uint)PTC,
				bitstring_value = mValue.ToByteArray()
			};
			if ((mValue.Count & 7) != 0) {
				vm.pfc = PFC;
			}
			return vm;
		}

		public override PTCEnum PTC {
			get { return PTCEnum.BITSTRING; }
		}

		public override UInt32 PFC {
			get { return (UInt32)mValue.Count; }
		}

		public override UInt32 Bits {
			get { return (UInt32)mValue.Count; }
		}

		public override object ToObject() {
			return mValue;
		}
	}
}
