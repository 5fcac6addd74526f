using System;
using System.Windows.Data;
using SatmonPageEditor.Models.Alphanumeric;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// One-way mapping from a Alignment to a combo box index; the index order must match the order of
    /// the combo box items, which is the order of the enum.
    /// </summary>
    class AlignmentToSelectedIndexConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a Alignment value to the index of its combo box item.
        /// </summary>
        /// <param name="value">The object value as Alignment</param>
        /// <param name="targetType">The target - should be an int.</param>
        /// <param name="parameter">not used</param>
        /// <param name="culture">not used</param>
        /// <returns>The index of the combo box item, or -1 for a value without an item.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value.GetType() != typeof(Alignment))
                throw new InvalidOperationException("The source must be of type Alignment!");

            Alignment theValue = (Alignment)value;

            if (targetType != typeof(System.Int32))
                throw new InvalidOperationException("The target must be an int!");

            switch (theValue) {
                case Alignment.Default: return 0;
                case Alignment.Left: return 1;
                case Alignment.Center: return 2;
                case Alignment.Right: return 3;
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
