using System.Windows;

namespace SatmonPageEditor
{
    /// <summary>
    /// Asks for the database password. ShowDialog returns true on OK; the caller reads
    /// textBoxPassword.
    /// </summary>
    public partial class ChangeDatabasePasswordDialog : Window
    {
        public ChangeDatabasePasswordDialog()
        {
            InitializeComponent();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
