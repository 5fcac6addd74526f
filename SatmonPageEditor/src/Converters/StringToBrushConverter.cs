using System;
using System.Windows.Data;
using System.Windows.Media;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// Turns a colour string, as written by ColorUtils.ColorToString ("lime", "#RRGGBB"), into a
    /// solid brush for a Background, Foreground or Stroke.
    /// </summary>
    class StringToBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// A name that is not a known colour gives a transparent brush (ColorUtils.ParseColor
        /// returns zero ARGB for it).
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string colorString = value as string;
            if (colorString == null)
                throw new InvalidOperationException("The source must be of type string!");

            return new SolidColorBrush(ColorUtils.ConvertColor(ColorUtils.ParseColor(colorString)));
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
