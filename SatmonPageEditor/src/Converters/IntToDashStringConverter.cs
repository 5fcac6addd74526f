using System;
using System.Windows.Data;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// Turns a field length into that many dashes, which is how an output parameter's field is
    /// drawn on the page; for example 5 gives "-----".
    /// </summary>
    class IntToDashStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return new string('-', (int)value);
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
