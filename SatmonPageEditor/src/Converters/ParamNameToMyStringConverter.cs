using System;
using System.Windows.Data;
using SatmonPageEditor.Controllers;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// Shows a stored mnemonic in its display form, wrapped in a MyString so a Label shows
    /// underscores as they are.
    /// </summary>
    class ParamNameToMyStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return new MyString(ParamNameToStringConverter.GetDisplayMnemonic((string)value));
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
