/*
 * Maps ScaleMode values to combobox indices 0 to 3 and back again, so a selector can be bound
 * two-way to a plot's scale mode. Both directions check the runtime type of the value and the
 * requested target type, and throw InvalidOperationException if either does not match.
 */
using System;
using System.Windows.Data;
using SatmonPageEditor.Models.Plot;


namespace SatmonPageEditor.Converters
{
    class ScaleModeToSelectedIndexConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // A null value fails here with a NullReferenceException from GetType, before the type
            // check can run.
            if (value.GetType() != typeof(ScaleMode))
                throw new InvalidOperationException("The source must be of type ScaleMode!");

            ScaleMode theValue = (ScaleMode)value;

            if (targetType != typeof(System.Int32))
                throw new InvalidOperationException("The target must be an int!");

            switch (theValue) {
                case ScaleMode.Linear: return 0;
                case ScaleMode.Negative: return 1;
                case ScaleMode.Log: return 2;
                case ScaleMode.Inverse: return 3;
                // Any enum value not listed above gives -1, which leaves a WPF selector with no
                // item selected.
                default: return -1; //for debugging purposes
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value.GetType() != typeof(int))
                throw new InvalidOperationException("The source must be of an int!");

            int theValue = (int)value;

            if (targetType != typeof(ScaleMode))
                throw new InvalidOperationException("The target must be of type ScaleMode!");

            switch (theValue) {
                case 0: return ScaleMode.Linear;
                case 1: return ScaleMode.Negative;
                case 2: return ScaleMode.Log;
                case 3: return ScaleMode.Inverse;
                // An out-of-range index, such as -1 when the selection is cleared, falls back to
                // Linear and writes that value into the source.
                default: return ScaleMode.Linear; 
            }
        }

        #endregion

    }
}
