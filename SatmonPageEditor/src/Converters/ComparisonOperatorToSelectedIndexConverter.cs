using System;
using System.Windows.Data;
using SatmonPageEditor.Models.Procedure;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// One-way mapping from a ComparisonOperator to a combo box index; the index order must match
    /// the order of the combo box items.
    /// </summary>
    class ComparisonOperatorToSelectedIndexConverter:IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts an operatorToParam object to a comparisonIndex integer.
        /// </summary>
        /// <param name="value">The object value as operatorToParam</param>
        /// <param name="targetType">The target - should be an int.</param>
        /// <param name="parameter">not used</param>
        /// <param name="culture">not used</param>
        /// <returns>A value between 0 and 7 that can be used to control the combobox control.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // A null value throws a NullReferenceException here before the type check can run.
            if (value.GetType() != typeof(ComparisonOperator))
                throw new InvalidOperationException("The source must be of type ComparisonOperator!");

            ComparisonOperator theValue = (ComparisonOperator)value;

            // Only an int target is accepted, matching a bound SelectedIndex.
            if (targetType != typeof(System.Int32))
                throw new InvalidOperationException("The target must be an int!");

            switch (theValue) {
                case ComparisonOperator.EQ: return 0;
                case ComparisonOperator.GT: return 1;
                case ComparisonOperator.LT: return 2;
                case ComparisonOperator.GE: return 3;
                case ComparisonOperator.LE: return 4;
                case ComparisonOperator.NE: return 5; 
                case ComparisonOperator.BETWEEN: return 6;
                case ComparisonOperator.NONE: return 7; //a special case
                // Returning -1 leaves the combo box with no selection when an operator has no
                // listed index.
                default: return -1; //for debugging purposes
            }
        }

        /// <summary>
        /// Always throws, so bindings using this converter have to be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
