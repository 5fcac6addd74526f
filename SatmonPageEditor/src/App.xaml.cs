using System.Windows;
using WiredPrairie.Utilities;

namespace SatmonPageEditor
{
    /// <summary>
    /// The editor's start. The generated Main creates this Application and runs it; OnStartup then
    /// shows the splash and builds the main window. The order matters: while MainWindow is built,
    /// many singletons cast Application.Current.MainWindow to MainWindow, so the Application must
    /// exist first and the main window must be the first WPF Window made (the splash is a native
    /// SplashScreen, not a Window). MainWindow closes and disposes the splash once it is visible.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The splash image, a Resource of this assembly.
        /// </summary>
        private const string SplashImage = "Images/splash.png";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Splashing splash = new Splashing(SplashImage);
            SatmonPageEditor.MainWindow window = new SatmonPageEditor.MainWindow(splash);
            MainWindow = window;
            window.Show();
        }
    }
}
