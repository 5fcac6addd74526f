using System.Reflection;
using System.Windows;

namespace SatmonPageEditor
{
    /// <summary>
    /// Help > About: the editor's name and version. OK (or Escape) closes it.
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            versionText.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
