using System;
using System.Windows.Data;
using SatmonPageEditor.Models.Alphanumeric;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// One-way mapping from a DisplayFormat to a combo box index; the index order must match the order of
    /// the combo box items, which is the order of the enum.
    /// </summary>
    class DisplayFormatToSelectedIndexConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a DisplayFormat value to the index of its combo box item.
        /// </summary>
        /// <param name="value">The object value as DisplayFormat</param>
        /// <param name="targetType">The target - should be an int.</param>
        /// <param name="parameter">not used</param>
        /// <param name="culture">not used</param>
        /// <returns>The index of the combo box item, or -1 for a value without an item.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value.GetType() != typeof(DisplayFormat))
                throw new InvalidOperationException("The source must be of type DisplayFormat!");

            DisplayFormat theValue = (DisplayFormat)value;

            if (targetType != typeof(System.Int32))
                throw new InvalidOperationException("The target must be an int!");

            switch (theValue) {
                case DisplayFormat.Default: return 0;
                case DisplayFormat.Float: return 1;
                case DisplayFormat.Exponential: return 2;
                case DisplayFormat.String: return 3;
                case DisplayFormat.Hex: return 4;
                case DisplayFormat.Dec: return 5;
                case DisplayFormat.Time: return 6;
                case DisplayFormat.Octal: return 7;
                case DisplayFormat.Binary: return 8;
                case DisplayFormat.OnOff: return 9;
                case DisplayFormat.YesNo: return 10;
                case DisplayFormat.TrueFalse: return 11;
                case DisplayFormat.EnabledDisabled: return 12;
                case DisplayFormat.General: return 13;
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
