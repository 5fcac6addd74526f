using System;
using System.Windows.Data;
using SatmonPageEditor.Models.Plot;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// One-way mapping from a AutoScalerMode to a combo box index; the index order must match the order of
    /// the combo box items, which is the order of the enum.
    /// </summary>
    class AutoScalerModeToSelectedIndexConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a AutoScalerMode value to the index of its combo box item.
        /// </summary>
        /// <param name="value">The object value as AutoScalerMode</param>
        /// <param name="targetType">The target - should be an int.</param>
        /// <param name="parameter">not used</param>
        /// <param name="culture">not used</param>
        /// <returns>The index of the combo box item, or -1 for a value without an item.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value.GetType() != typeof(AutoScalerMode))
                throw new InvalidOperationException("The source must be of type AutoScalerMode!");

            AutoScalerMode theValue = (AutoScalerMode)value;

            if (targetType != typeof(System.Int32))
                throw new InvalidOperationException("The target must be an int!");

            switch (theValue) {
                case AutoScalerMode.Precise: return 0;
                case AutoScalerMode.Rounding: return 1;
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
