using System;
using System.Windows.Data;
using SatmonPageEditor.Models.Alphanumeric;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// One-way mapping from a DefaultValue to a combo box index; the index order must match the order of
    /// the combo box items, which is the order of the enum.
    /// </summary>
    class DefaultValueToSelectedIndexConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a DefaultValue value to the index of its combo box item.
        /// </summary>
        /// <param name="value">The object value as DefaultValue</param>
        /// <param name="targetType">The target - should be an int.</param>
        /// <param name="parameter">not used</param>
        /// <param name="culture">not used</param>
        /// <returns>The index of the combo box item, or -1 for a value without an item.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value.GetType() != typeof(DefaultValue))
                throw new InvalidOperationException("The source must be of type DefaultValue!");

            DefaultValue theValue = (DefaultValue)value;

            if (targetType != typeof(System.Int32))
                throw new InvalidOperationException("The target must be an int!");

            switch (theValue) {
                case DefaultValue.Raw: return 0;
                case DefaultValue.EU: return 1;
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
