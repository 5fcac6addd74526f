using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// Turns a colour string, as written by ColorUtils.ColorToString ("lime", "#RRGGBB"), into the
    /// content of a colour button: a swatch filled with that colour.
    /// </summary>
    class ColorStringToColorButtonConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// A new swatch is made on every call, because an element can be the content of only one
        /// button.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string colorString = value as string;
            if (colorString == null)
                throw new InvalidOperationException("The source must be of type string!");

            Rectangle swatch = new Rectangle();
            swatch.Width = 40;
            swatch.Height = 12;
            swatch.Stroke = Brushes.Black;
            swatch.StrokeThickness = 1;
            swatch.Fill = new SolidColorBrush(ColorUtils.ConvertColor(ColorUtils.ParseColor(colorString)));

            return swatch;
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
