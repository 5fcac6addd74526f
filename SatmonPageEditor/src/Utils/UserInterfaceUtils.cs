/*
 * Makes a new TextBlock showing the given text in bold; each call returns a separate instance.
 */
using System.Windows;
using System.Windows.Controls;

namespace SatmonPageEditor.Utils
{
    public static class UserInterfaceUtils
    {
        public static TextBlock CreateHeader(string text)
        {
            return new TextBlock() { FontWeight = FontWeights.Bold, Text = text };
        }
    }
}
