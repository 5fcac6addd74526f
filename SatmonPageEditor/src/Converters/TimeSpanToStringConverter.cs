using System;
using System.Windows;
using System.Windows.Data;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// Two-way mapping between a TimeSpan and its "DDD/hh:mm:ss" text (TimeUtils.TimeSpanToString
    /// and TimeUtils.TryParseTimeSpan). Milliseconds are not shown.
    /// </summary>
    class TimeSpanToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value.GetType() != typeof(TimeSpan))
                throw new InvalidOperationException("The source must be of type TimeSpan!");

            return TimeUtils.TimeSpanToString((TimeSpan)value);
        }

        /// <summary>
        /// Text that does not parse leaves the source unchanged (UnsetValue is a conversion
        /// failure to the binding); the TimeSpanValidationRule on the same binding normally
        /// rejects such text first.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            TimeSpan result;
            if (!TimeUtils.TryParseTimeSpan((string)value, out result))
                return DependencyProperty.UnsetValue;

            return result;
        }

        #endregion
    }
}
