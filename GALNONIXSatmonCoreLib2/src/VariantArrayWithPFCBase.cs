using System;
using System.Collections.Generic;
using System.Linq;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Base of the arrays that hold plain values with one format code. Two arrays are equal when
    /// their runtime types, format codes and elements match; for doubles NaN equals NaN.
    /// </summary>
    internal abstract class VariantArrayWithPFCBase<T> : VariantArray
    {
        protected readonly T[] mValues;
        protected readonly uint mPFC;

        /// <summary>
        /// The array is kept as given; callers pass a fresh copy.
        /// </summary>
        protected VariantArrayWithPFCBase(T[] values, uint pfc)
        {
            mValues = values;
            mPFC = pfc;
        }

        public override int Count
        {
            get { return mValues.Length; }
        }

        public override uint PFC
        {
            get { return mPFC; }
        }

        protected static TOut[] ConvertArray<TOut>(
            T[] values, Func<T, TOut, bool, TOut> convert, TOut invalidValue, bool lossless)
        {
            TOut[] results = new TOut[values.Length];
            for (int i = 0; i < values.Length; ++i)
            {
                results[i] = convert(values[i], invalidValue, lossless);
            }

            return results;
        }

        public override bool Equals(object obj)
        {
            VariantArrayWithPFCBase<T> that = obj as VariantArrayWithPFCBase<T>;
            return that != null
                && that.GetType() == GetType()
                && that.mPFC == mPFC
                && that.mValues.SequenceEqual(mValues, EqualityComparer<T>.Default);
        }

        public override int GetHashCode()
        {
            int hash = mPFC.GetHashCode();
            foreach (T value in mValues)
            {
                hash = hash * 41 + EqualityComparer<T>.Default.GetHashCode(value);
            }

            return hash;
        }

        public override string ToString()
        {
            return GetType().Name + "(" + string.Join(", ", mValues) + ")";
        }
    }
}
