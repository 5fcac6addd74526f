/*
 * Multiplies a bound double by a scale factor on the way to the target and divides by that factor
 * on the way back, so a two-way binding returns the original value. The factor is given to the
 * constructor and can be changed later through Scale.
 */
using System;
using System.Windows.Data;

namespace SatmonPageEditor.Converters
{
    public class ScaleConverter : IValueConverter
    {
        private double mScale = 1.0;

        public ScaleConverter(double scale)
        {
            mScale = scale;
        }

        #region Public Properties
        public double Scale
        {
            get { return mScale; }
            set { mScale = value; }
        }
        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // The value must be a boxed double or the cast throws; for example, 2.0 with a scale
            // of 1.5 gives 3.0, and ConvertBack turns 3.0 into 2.0.
            return ((double)value) * mScale;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return ((double)value) / mScale;
        }

        #endregion
    }
}
