/*
 * Converts between System.Drawing colors, their string forms and WPF colors, picks colors from a
 * fixed cycle, and builds copies of WPF colors with a replaced alpha.
 */
using System;

using System.Drawing;

namespace SatmonPageEditor.Utils
{
    public static class ColorUtils
    {
        /// <summary>
        /// Named colors come out as their name. Any other color goes through ColorTranslator.ToHtml
        /// as #RRGGBB, which drops its alpha.
        /// </summary>
        public static string ColorToString(Color c)
        {
            if (c.IsNamedColor)
            {
                return c.Name;
            }
            else
            {
                return ColorTranslator.ToHtml(c);
            }
        }

        /// <summary>
        /// Strings starting with # are parsed as HTML hex. Anything else is treated as a color
        /// name, and Color.FromName gives an all-zero ARGB value for an unknown name. A null string
        /// throws.
        /// </summary>
        public static Color ParseColor(string c)
        {
            if (c.StartsWith("#"))
            {
                return ColorTranslator.FromHtml(c);
            }
            else
            {
                return Color.FromName(c);
            }
        }

        public static System.Windows.Media.Color ConvertColor(Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        /// <summary>
        /// Cycles through the eight names below; index 9 gives Lime. Expects a non-negative index.
        /// </summary>
        public static Color PickColor(int index)
        {
            return Color.FromName(BasicKnownColors[index % BasicKnownColors.Length]);
        }

        static string[] BasicKnownColors = new string[] 
        { 
            "Red", "Lime", "Blue", "Magenta", "LightPink", "SkyBlue", "GreenYellow", "Yellow"
        };


        /// <summary>
        /// Keeps the RGB channels and replaces only the alpha.
        /// </summary>
        public static System.Windows.Media.Color GetTransparentColor(System.Windows.Media.Color c, byte alpha)
        {
                       
            return System.Windows.Media.Color.FromArgb(alpha, c.R, c.G, c.B);
        }

        /// <summary>
        /// Only a SolidColorBrush has a single color to copy; any other brush throws
        /// ArgumentException.
        /// </summary>
        public static System.Windows.Media.Color GetTransparentColor(System.Windows.Media.Brush b, byte alpha)
        {
            System.Windows.Media.SolidColorBrush scb = b as System.Windows.Media.SolidColorBrush;
            
            if (scb != null)
            {
                System.Windows.Media.Color c = scb.Color;

                return System.Windows.Media.Color.FromArgb(alpha, c.R, c.G, c.B);
            }
            else
            {
                throw new ArgumentException("Brush must be a SolidColorBrush!");
            }
        }
    }
}
