/*
 * Delegates that change a System.Drawing color or build one from text; they use
 * System.Drawing.Color, not the WPF Media color.
 */
using System.Windows.Media;

namespace SatmonPageEditor.Utils {

    public delegate System.Drawing.Color ColorTransform(System.Drawing.Color c);
    public delegate System.Drawing.Color GetColorDelegate(string text);

}
