using System;
using System.Windows.Data;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// Shows the maximum of a BETWEEN expectation. ProcParam.Expected then holds "min,max" (as
    /// written by ProcParamProperties), and this is the part after the comma.
    /// </summary>
    class ExpectedMaxValueToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string[] parts = ((string)value).Split(',');
            return parts.Length > 1 ? parts[1] : string.Empty;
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
