/*
 * Focuses an element from a thread-pool thread that marshals back to the element's dispatcher, so
 * Focus returns at once. Both logical and keyboard focus are set later on the UI thread.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;

namespace SatmonPageEditor.Utils
{
    public static class FocusHelper
    {
        private delegate void MethodInvoker();

        public static void Focus(UIElement element)
        {
            ThreadPool.QueueUserWorkItem((state) =>
            {
                UIElement elem = (UIElement)state;

                elem.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new MethodInvoker(() =>
                    {
                        elem.Focus();
                        Keyboard.Focus(elem);
                    }));
            }, element);
        }
    }
}
