using System;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Base of the signed and unsigned integers: a value and its format code. Two values are equal
    /// when their runtime types, format codes and values match.
    /// </summary>
    internal abstract class PUSIntegerBase<T> : PUSInteger where T : IEquatable<T>
    {
        protected readonly T mValue;
        protected readonly uint mPFC;

        protected PUSIntegerBase(T value, uint pfc)
        {
            mValue = value;
            mPFC = pfc;
        }

        public override uint PFC
        {
            get { return mPFC; }
        }

        public override string ToString()
        {
            return GetType().Name + "(" + mValue.ToString() + ")";
        }

        /// <summary>
        /// Both parameters are ignored: every integer has a decimal text.
        /// </summary>
        public override string ToString(string invalidValue = "", bool lossless = false)
        {
            return mValue.ToString();
        }

        public override bool Equals(object obj)
        {
            PUSIntegerBase<T> that = obj as PUSIntegerBase<T>;
            return that != null
                && that.GetType() == GetType()
                && that.mPFC == mPFC
                && that.mValue.Equals(mValue);
        }

        public override int GetHashCode()
        {
            return mValue.GetHashCode() * 41 + mPFC.GetHashCode();
        }
    }
}
