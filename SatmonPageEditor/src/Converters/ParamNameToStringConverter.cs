using System;
using System.Windows;
using System.Windows.Data;

namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// Shows a stored mnemonic in the display form of the open database. The property panels
    /// store what is typed back through Database.GetMnemonic.
    /// </summary>
    class ParamNameToStringConverter : IValueConverter
    {
        /// <summary>
        /// The display form of mnemonic; the mnemonic itself while no database is open.
        /// </summary>
        internal static string GetDisplayMnemonic(string mnemonic) {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow == null || mainWindow.Database == null)
                return mnemonic;

            return mainWindow.Database.GetDisplayMnemonic(mnemonic);
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return GetDisplayMnemonic((string)value);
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
