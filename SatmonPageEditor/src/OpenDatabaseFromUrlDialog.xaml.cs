using System.Windows;

namespace SatmonPageEditor
{
    /// <summary>
    /// Asks for the URL of a database. ShowDialog returns true on OK; the caller reads textBoxUrl.
    /// </summary>
    public partial class OpenDatabaseFromUrlDialog : Window
    {
        public OpenDatabaseFromUrlDialog()
        {
            InitializeComponent();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
