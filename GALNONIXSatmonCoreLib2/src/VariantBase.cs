/*
 * Base for variants that wrap one value of type T, with text, equality and hashing all taken from
 * that value.
 */
namespace GALNONIX.Satmon.CoreLib2 {
    using System;

    internal abstract class VariantBase<T> : Variant where T : IEquatable<T> {
        protected VariantBase(T value) {
            this.mValue = value;
        }

        public override string ToString() {
            return GetType().Name + "(" + mValue.ToString() + ")";
        }

        /// <summary>
        /// Both parameters are ignored, and the result is just the string of the value itself.
        /// </summary>
        public override string ToString(string invalidValue = "", bool lossless = false) {
            return mValue.ToString();
        }

        public override bool Equals(object obj) {
            VariantBase<T> that = obj as VariantBase<T>;
            // The runtime type check stops two different subclasses with the same T and equal
            // values from comparing equal.
            if(that != null && that.GetType() == GetType()) {
                return that.mValue.Equals(this.mValue);
            } else {
                return false;
            }
        }

        public override int GetHashCode() {
            return mValue.GetHashCode();
        }

        protected readonly T mValue;
    }
}
