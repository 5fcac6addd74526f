/*
 * Singleton Variant for the "missing" value. Its conversion to and from PUSVariantMessage mirrors
 * the other singleton variants and differs only in the enum value, PFC 3 and hash code 2.
 */
namespace GALNONIX.Satmon.CoreLib2 {
    using com.dalleria.satmon.messages;
    using static com.dalleria.satmon.messages.PUSVariantMessage;

    internal sealed class MissingVariant : Variant {
        private MissingVariant() {
        }

        public override PUSVariantMessage ToMessage() {
            return new PUSVariantMessage() { singleton_value = SingletonValueEnum.missing };
        }

        /// <summary>
        /// Yields the shared instance only when singleton_valueSpecified is set and the value is
        /// missing; otherwise null tells the caller that this reader does not apply.
        /// </summary>
        internal static Variant TryReadMessage(PUSVariantMessage message) {
            if(message.singleton_valueSpecified && message.singleton_value == SingletonValueEnum.missing) {
                return instance;
            }
            return null;
        }

        public override PTCEnum PTC {
            get { return PTCEnum.SINGLETON; }
        }

        public override uint PFC {
            get { return 3; }
        }

        public override uint Bits {
            get { return 0; }
        }

        public override object ToObject() {
            return null;
        }

        public override string ToString() {
            return "missing";
        }

        public override bool Equals(object obj) {
            return object.ReferenceEquals(this, obj);
        }

        /// <summary>
        /// A fixed hash suits a singleton, and 2 keeps it apart from the absent (1) and null (3)
        /// variants.
        /// </summary>
        public override int GetHashCode() {
            return 2;
        }

        internal static readonly MissingVariant instance = new MissingVariant();
    }
}
