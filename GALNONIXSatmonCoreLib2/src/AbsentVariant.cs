/*
 * Represents the single "absent" value as a Variant singleton: the private constructor leaves the
 * static instance as its only object, ToMessage writes that value into a PUSVariantMessage, and
 * TryReadMessage maps such a message back to the same instance.
 */
namespace GALNONIX.Satmon.CoreLib2 {
    using com.dalleria.satmon.messages;
    using static com.dalleria.satmon.messages.PUSVariantMessage;

    internal sealed class AbsentVariant : Variant {
        private AbsentVariant() {
        }

        public override PUSVariantMessage ToMessage() {
            return new PUSVariantMessage() { singleton_value = SingletonValueEnum.absent };
        }

        /// <summary>
        /// Returns null instead of throwing when the message holds any other value, so a caller can
        /// try other readers in turn.
        /// </summary>
        internal static Variant TryReadMessage(PUSVariantMessage message) {
            if(message.singleton_valueSpecified && message.singleton_value == SingletonValueEnum.absent) {
                return instance;
            }
            return null;
        }

        public override PTCEnum PTC {
            get { return PTCEnum.SINGLETON; }
        }

        public override uint PFC {
            get { return 5; }
        }

        public override uint Bits {
            get { return 0; }
        }

        public override object ToObject() {
            return null;
        }

        public override string ToString() {
            return "absent";
        }

        /// <summary>
        /// Comparing by reference is enough because no second instance can be built.
        /// </summary>
        public override bool Equals(object obj) {
            return object.ReferenceEquals(this, obj);
        }

        public override int GetHashCode() {
            return 1;
        }

        internal static readonly AbsentVariant instance = new AbsentVariant();
    }
}
