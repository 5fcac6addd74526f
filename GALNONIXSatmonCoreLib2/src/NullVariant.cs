/*
 * Singleton Variant for the "null" value: ToMessage emits SingletonValueEnum.@null, TryReadMessage
 * maps that value back to the one static instance, and ToObject gives a plain null.
 */
namespace GALNONIX.Satmon.CoreLib2 {
    using com.dalleria.satmon.messages;
    using static com.dalleria.satmon.messages.PUSVariantMessage;

    internal sealed class NullVariant : Variant {
        private NullVariant() {
        }

        public override PUSVariantMessage ToMessage() {
            // The @ prefix lets the C# keyword null be used as the name of the enum member.
            return new PUSVariantMessage() { singleton_value = SingletonValueEnum.@null };
        }

        internal static Variant TryReadMessage(PUSVariantMessage message) {
            if(message.singleton_valueSpecified && message.singleton_value == SingletonValueEnum.@null) {
                return instance;
            }
            return null;
        }

        public override PTCEnum PTC {
            get { return PTCEnum.SINGLETON; }
        }

        public override uint PFC {
            get { return 2; }
        }

        public override uint Bits {
            get { return 0; }
        }

        public override object ToObject() {
            return null;
        }

        public override string ToString() {
            return "null";
        }

        /// <summary>
        /// Equality by reference holds because the private constructor allows only this one
        /// instance.
        /// </summary>
        public override bool Equals(object obj) {
            return object.ReferenceEquals(this, obj);
        }

        /// <summary>
        /// A constant hash, distinct from those of the absent (1) and missing (2) variants.
        /// </summary>
        public override int GetHashCode() {
            return 3;
        }

        internal static readonly NullVariant instance = new NullVariant();
    }
}
