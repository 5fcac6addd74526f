using System;
using System.Windows.Data;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// One-way mapping from a bool to a combo box index; the combo boxes list "True" first and
    /// "False" second.
    /// </summary>
    class BoolToSelectedIndexConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a bool to the index of its combo box item.
        /// </summary>
        /// <param name="value">The object value as bool</param>
        /// <param name="targetType">The target - should be an int.</param>
        /// <param name="parameter">not used</param>
        /// <param name="culture">not used</param>
        /// <returns>0 for true, 1 for false.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value.GetType() != typeof(bool))
                throw new InvalidOperationException("The source must be of type bool!");

            bool theValue = (bool)value;

            if (targetType != typeof(System.Int32))
                throw new InvalidOperationException("The target must be an int!");

            return theValue ? 0 : 1;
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
