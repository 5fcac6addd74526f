using System;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Forms;

namespace SatmonPageEditor.ValidationRules
{
    /// <summary>
    /// Validation rule that enforces parsing of an integer greater or equal to zero
    /// </summary>
    public class IntegerGreaterEqualZeroValidationRule : ValidationRule
    {   /// <summary>Validates the given value</summary>
        /// <param name="value">text with number</param>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value throws NullReferenceException here, before this check.
            if (value.GetType() != typeof(string))
            {
                throw new InvalidOperationException("value must be a string!");
            }
            string v = value as string;
            int res;
            // Parsing uses the current thread culture, not the cultureInfo argument; the same
            // holds for the double rules below.
            bool ok = int.TryParse(v, out res);
            if (ok)
            {
                ok = res >= 0;
            }
            return new ValidationResult(ok, "The value must be an integer greater or equal zero");
        }
    }

    /// <summary>
    /// Validation rule that enforces parsing of valid timespan
    /// </summary>
    public class TimeSpanValidationRule : ValidationRule
    {   /// <summary>Validates the given value</summary>
        /// <param name="value">text with number</param>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value.GetType() != typeof(string))
            {
                throw new InvalidOperationException("value must be a string!");
            }
            string v = value as string;
            // The parsed span is discarded; only success decides the result.
            TimeSpan res=TimeSpan.Zero;
            return new ValidationResult(Utils.TimeUtils.TryParseTimeSpan(v, out res), "The value must be a timespan");
        }
    }

    /// <summary>
    /// Validation rule that enforces parsing of a double
    /// </summary>
    public class DoubleValidationRule : ValidationRule
    {   /// <summary>Validates the given value</summary>
        /// <param name="value">text with number</param>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value.GetType() != typeof(string))
            {
                throw new InvalidOperationException("value must be a string!");
            }
            string v = value as string;
            double res = 0;
            return new ValidationResult(double.TryParse(v, out res), "The value must be a double");
        }
    }

    /// <summary>
    /// Validation rule that enforces parsing of a double greater zero
    /// </summary>
    public class DoubleGreaterZeroValidationRule : ValidationRule
    {   /// <summary>Validates the given value</summary>
        /// <param name="value">text with number</param>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value.GetType() != typeof(string))
            {
                throw new InvalidOperationException("value must be a string!");
            }
            string v = value as string;
            double res = 0;
            bool ok = double.TryParse(v, out res);
            if (ok)
            {
                ok = res > 0;
            }
            return new ValidationResult(ok, "The value must be an double greater zero");
        }
    }

    /// <summary>
    /// Validation rule that enforces parsing of an integer greater zero
    /// </summary>
    public class IntegerGreaterZeroValidationRule : ValidationRule
    {   /// <summary>Validates the given value</summary>
        /// <param name="value">text with number</param>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value.GetType() != typeof(string))
            {
                throw new InvalidOperationException("value must be a string!");
            }
            string v = value as string;
            int res = 0;
            bool ok = int.TryParse(v, out res);
            if (ok)
            {
                ok = res > 0;
            }
            return new ValidationResult(ok, "The value must be an integer greater zero");
        }
    }

    /// <summary>
    /// Validation rule that enforces a non empty string (non empty text)
    /// </summary>
    public class TextNonemptyValidationRule : ValidationRule
    {   /// <summary>Validates the given value</summary>
        /// <param name="value">text</param>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value.GetType() != typeof(string))
            {
                throw new InvalidOperationException("value must be an string!");
            }
            // Only the empty string fails; whitespace-only text passes.
            return new ValidationResult((value as string) != "", "Text cannot be empty");
        }
    }

    /// <summary>
    /// Obtains instances of validation rules needed in this application
    /// </summary>
    public class ValidationRuleFactory
    {
        /// <summary>Singleton variable</summary>
        static DoubleGreaterZeroValidationRule mDoubleGreaterZeroValidationRule = null;
        /// <summary>Singleton variable</summary>
        static IntegerGreaterZeroValidationRule mIntegerGreaterZeroValidationRule = null;
        /// <summary>Singleton variable</summary>
        static IntegerGreaterEqualZeroValidationRule mIntegerGreaterEqualZeroValidationRule = null;
        /// <summary>Singleton variable</summary>
        static TextNonemptyValidationRule mTextNonemptyValidationRule = null;
        /// <summary>Singleton variable</summary>
        static DoubleValidationRule mDoubleValidationRule = null;
        /// <summary>Singleton variable</summary>
        static TimeSpanValidationRule mTimeSpanValidationRule = null;

        /// <summary>Returns an instance of DoubleGreaterZeroValidationRule</summary>
        public static DoubleGreaterZeroValidationRule GetDoubleGreaterZeroValidationRule()
        {
            if (mDoubleGreaterZeroValidationRule == null)
            {
                mDoubleGreaterZeroValidationRule = new DoubleGreaterZeroValidationRule();
            }
            return mDoubleGreaterZeroValidationRule;
        }

        /// <summary>Returns an instance of IntegerGreaterZeroValidationRule</summary>
        public static IntegerGreaterZeroValidationRule GetIntegerGreaterZeroValidationRule()
        {
            if (mIntegerGreaterZeroValidationRule == null)
            {
                mIntegerGreaterZeroValidationRule = new IntegerGreaterZeroValidationRule();
            }
            return mIntegerGreaterZeroValidationRule;
        }

        /// <summary>Returns an instance of IntegerGreaterEqualZeroValidationRule</summary>
        public static IntegerGreaterEqualZeroValidationRule GetIntegerGreaterEqualZeroValidationRule()
        {
            if (mIntegerGreaterEqualZeroValidationRule == null)
            {
                mIntegerGreaterEqualZeroValidationRule = new IntegerGreaterEqualZeroValidationRule();
            }
            return mIntegerGreaterEqualZeroValidationRule;
        }

        /// <summary>Returns an instance of TextNonemptyValidationRule</summary>
        public static TextNonemptyValidationRule GetTextNonemptyValidationRule()
        {
            if (mTextNonemptyValidationRule == null)
            {
                mTextNonemptyValidationRule = new TextNonemptyValidationRule();
            }
            return mTextNonemptyValidationRule;
        }

        /// <summary>Returns an instance of DoubleValidationRule</summary>
        public static DoubleValidationRule GetDoubleValidationRule()
        {
            if (mDoubleValidationRule == null)
            {
                mDoubleValidationRule = new DoubleValidationRule();
            }
            return mDoubleValidationRule;
        }
        /// <summary>Returns an instance of TimeSpanValidationRule</summary>
        public static TimeSpanValidationRule GetTimeSpanValidationRule()
        {
            if (mTimeSpanValidationRule == null)
            {
                mTimeSpanValidationRule = new TimeSpanValidationRule();
            }
            return mTimeSpanValidationRule;
        }

    }
}
