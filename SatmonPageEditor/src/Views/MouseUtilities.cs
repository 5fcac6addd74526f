using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace SatmonPageEditor.Views
{
    /// <summary>
    /// Reads the mouse position from the operating system. Mouse.GetPosition is not updated while
    /// DragDrop.DoDragDrop runs, so drag and drop code asks the cursor position directly.
    /// </summary>
    public static class MouseUtilities
    {
        #region Win32
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public Int32 X;
            public Int32 Y;
        };

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPos(ref Win32Point pt);
        #endregion

        #region Methods
        /// <summary>Returns the cursor position relative to the given visual</summary>
        /// <param name="relativeTo">visual whose coordinates are wanted</param>
        public static Point GetMousePosition(Visual relativeTo)
        {
            Win32Point lMouse = new Win32Point();
            GetCursorPos(ref lMouse);
            return relativeTo.PointFromScreen(new Point(lMouse.X, lMouse.Y));
        }
        #endregion
    }
}
