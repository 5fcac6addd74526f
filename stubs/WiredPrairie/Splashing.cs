// Stand-in for WiredPrairie.Utilities.Splashing, a splash-screen helper from outside code that is
// on no registry. The editor's start creates it and MainWindow calls Close(Window) and Dispose()
// once the window is visible. This stand-in is a thin wrapper over System.Windows.SplashScreen,
// which shows an image resource of the entry assembly in a native window (not a WPF Window, so it
// never becomes Application.MainWindow).
using System;
using System.Windows;

namespace WiredPrairie.Utilities
{
    /// <summary>
    /// Shows a splash image until the main window is up.
    /// </summary>
    public class Splashing : IDisposable
    {
        private static readonly TimeSpan FadeOutDuration = TimeSpan.FromMilliseconds(300);
        private SplashScreen mSplashScreen;

        /// <summary>
        /// Shows the image resource <paramref name="resourceName"/> of the entry assembly at once.
        /// </summary>
        public Splashing(string resourceName)
        {
            mSplashScreen = new SplashScreen(resourceName);
            mSplashScreen.Show(false);
        }

        /// <summary>
        /// Fades the splash out and brings <paramref name="owner"/> to the front.
        /// </summary>
        public void Close(Window owner)
        {
            if (mSplashScreen == null)
                return;
            mSplashScreen.Close(FadeOutDuration);
            mSplashScreen = null;
            if (owner != null)
                owner.Activate();
        }

        public void Dispose()
        {
            if (mSplashScreen == null)
                return;
            mSplashScreen.Close(TimeSpan.Zero);
            mSplashScreen = null;
        }
    }
}
