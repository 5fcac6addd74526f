using System;
using System.Drawing;

namespace SatmonPageEditor.Utils
{
    /// <summary>
    /// A colour as hue, saturation and brightness. H, S and B are all on a 0..255 scale (the hue
    /// circle of 360 degrees is mapped onto 0..255), so a brightness is inverted as 255 - B.
    /// </summary>
    public struct HSBColor
    {
        #region Private-Data
        private int a;
        private float h;
        private float s;
        private float b;
        #endregion

        #region Constructors
        public HSBColor(Color color)
        {
            HSBColor hsb = FromColor(color);
            a = hsb.a;
            h = hsb.h;
            s = hsb.s;
            b = hsb.b;
        }

        public HSBColor(int a, float h, float s, float b)
        {
            this.a = a;
            this.h = h;
            this.s = s;
            this.b = b;
        }
        #endregion

        #region Public-Properties
        public int A
        {
            get { return a; }
        }

        public float H
        {
            get { return h; }
        }

        public float S
        {
            get { return s; }
        }

        public float B
        {
            get { return b; }
        }
        #endregion

        #region Color-Space-Conversion
        /// <summary>
        /// Brightness is the largest of R, G and B; saturation is the spread between the largest
        /// and the smallest relative to the largest.
        /// </summary>
        public static HSBColor FromColor(Color color)
        {
            float r = color.R;
            float g = color.G;
            float bl = color.B;

            float max = Math.Max(r, Math.Max(g, bl));
            float min = Math.Min(r, Math.Min(g, bl));
            float delta = max - min;

            float hue = 0;
            if (delta > 0)
            {
                if (max == r)
                {
                    hue = 60 * ((g - bl) / delta);
                }
                else if (max == g)
                {
                    hue = 60 * ((bl - r) / delta) + 120;
                }
                else
                {
                    hue = 60 * ((r - g) / delta) + 240;
                }
                if (hue < 0)
                {
                    hue += 360;
                }
            }
            float saturation = max > 0 ? 255 * delta / max : 0;

            return new HSBColor(color.A, hue * 255 / 360, saturation, max);
        }

        /// <summary>
        /// The inverse of FromColor; each channel is rounded and kept inside 0..255.
        /// </summary>
        public static Color FromHSB(HSBColor hsb)
        {
            float value = hsb.b;
            float chroma = value * hsb.s / 255;
            float sector = (hsb.h * 360 / 255) / 60;
            float x = chroma * (1 - Math.Abs(sector % 2 - 1));
            float m = value - chroma;

            float r = 0, g = 0, bl = 0;
            switch ((int)Math.Floor(sector) % 6)
            {
                case 0: r = chroma; g = x; break;
                case 1: r = x; g = chroma; break;
                case 2: g = chroma; bl = x; break;
                case 3: g = x; bl = chroma; break;
                case 4: r = x; bl = chroma; break;
                default: r = chroma; bl = x; break;
            }

            return Color.FromArgb(hsb.a, ToByte(r + m), ToByte(g + m), ToByte(bl + m));
        }

        private static int ToByte(float channel)
        {
            return (int)Math.Max(0, Math.Min(255, Math.Round(channel)));
        }
        #endregion
    }
}
