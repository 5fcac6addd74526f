namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Converted values with one validity bit per value; an invalid value holds the caller's
    /// invalid value.
    /// </summary>
    public class ValuesAndValidity<T>
    {
        public readonly T[] Values;
        public readonly BitString Validity;

        public ValuesAndValidity(T[] values, BitString validity)
        {
            Values = values;
            Validity = validity;
        }
    }

    public static class ValuesAndValidity
    {
        /// <summary>
        /// Every value is valid.
        /// </summary>
        public static ValuesAndValidity<T> Create<T>(T[] values)
        {
            return new ValuesAndValidity<T>(values, BitString.One(values.Length));
        }

        public static ValuesAndValidity<T> Create<T>(T[] values, BitString validity)
        {
            return new ValuesAndValidity<T>(values, validity);
        }
    }
}
