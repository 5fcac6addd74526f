using System;
using System.Windows.Data;
using SatmonPageEditor.Controllers;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// Wraps a string in a MyString for a Label's content. A Label shows a plain string as access
    /// text and drops the first underscore; a MyString is shown through its ToString, so the text
    /// appears as it is.
    /// </summary>
    class StringToMyStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return new MyString((string)value);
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
