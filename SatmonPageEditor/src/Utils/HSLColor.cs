/*
 * HSL color with hue in degrees in [0, 360), saturation and luminance clamped to [0, 1], and an
 * integer alpha. FromRGB reads the hue, saturation and brightness that System.Drawing computes,
 * where brightness is HSL lightness. RGB converts back with the usual HSL-to-RGB scheme. Every
 * assignment goes through the normalizing setters, the constructors included.
 */
using System;
using System.Drawing;

namespace SatmonPageEditor.Utils
{
    // Defines a structure to represent HSL color format (hue, saturation, luminance)
    public class HSLColor
    {
        #region Private-Data
        /// <summary>
        /// The alpha is not range-checked; a value outside 0–255 makes Color.FromArgb in RGB throw
        /// ArgumentException.
        /// </summary>
        private int a;
        private float h;
        private float l;
        private float s;
        #endregion

        #region Constructors
        private HSLColor()
        {
            // not used
        }

        public HSLColor(float hue, float saturation, float luminance)
            : this(hue, saturation, luminance, 255)
        {
        }

        public HSLColor(float hue, float saturation, float luminance, int alpha)
        {
            Hue = hue;
            Saturation = saturation;
            Luminance = luminance;
            Alpha = alpha;
        }
        #endregion

        #region Color-Space-Conversion
        public static HSLColor FromRGB(Color c)
        {
            return new HSLColor(c.GetHue(), c.GetSaturation(), c.GetBrightness(), c.A);
        }

        public static HSLColor FromRGB(byte red, byte green, byte blue)
        {
            return FromRGB(Color.FromArgb(red, green, blue));
        }

        private static byte toRGB(float rm1, float rm2, float rh)
        {
            if (rh > 360.0f)
            {
                rh -= 360.0f;
            }
            else if (rh < 0.0f)
            {
                rh += 360.0f;
            }

            if (rh < 60.0f)
            {
                rm1 = rm1 + (rm2 - rm1) * rh / 60.0f;
            }
            else if (rh < 180.0f)
            {
                rm1 = rm2;
            }
            else if (rh < 240.0f)
            {
                rm1 = rm1 + (rm2 - rm1) * (240.0f - rh) / 60.0f;
            }

            return (byte)(rm1 * 255);
        }
        #endregion

        #region Properties
        public int Alpha
        {
            get { return a; }
            set { a = value; }
        }

        public float Hue
        {
            get { return h; }
            // The absolute value is taken before the modulo, so -30 is stored as 30 and 370 as 10.
            set { h = Math.Abs(value) % 360.0f; }
        }

        public float Luminance
        {
            get { return l; }
            // Clamps to [0, 1]: 1.4 is stored as 1 and -0.2 as 0.
            set { l = (float)Math.Max(Math.Min(1.0d, value), 0.0d); }
        }

        public Color RGB
        {
            get
            {
                double r = 0.0d;
                double g = 0.0d;
                double b = 0.0d;

                // Turns degrees into a fraction of a turn, so each channel's offset below is one
                // third.
                double hue = (double)h / 360.0d;

                // Zero luminance gives black whatever the saturation.
                if (l == 0.0f)
                {
                    r = g = b = 0.0f;
                }
                else
                {
                    // Zero saturation gives a gray whose channels all equal the luminance.
                    if (s == 0.0f)
                    {
                        r = g = b = (double)l;
                    }
                    else
                    {
                        // temp2 is the channel maximum and temp1 the minimum. Example: l = 0.25
                        // and s = 0.5 give temp2 = 0.375 and temp1 = 0.125.
                        double temp2 =
                            (l <= 0.5) ? (l * (1.0f + s)) : (l + s - l * s);

                        double temp1 = 2.0d * l - temp2;

                        // Red is offset by one third of a turn, green by none, blue by minus one
                        // third.
                        double[] temp3 = { hue + (1.0d / 3.0d), hue, hue - (1.0d / 3.0d) };

                        double[] clr = new double[3];
                        for (int i = 0; i < 3; ++i)
                        {
                            // Normalize
                            if (temp3[i] < 0.0d)
                                temp3[i] += 1.0d;
                            if (temp3[i] > 1.0d)
                                temp3[i] -= 1.0d;

                            // Piecewise ramp: rising below 1/6, flat at the maximum up to 1/2,
                            // falling until 2/3, minimum after that. Example: hue 0 with s = 1 and
                            // l = 0.5 gives red at the maximum, green 0 and blue 0, so (255, 0,
                            // 0).
                            if (6.0d * temp3[i] < 1.0d)
                                clr[i] = temp1 + (temp2 - temp1) * temp3[i] * 6.0d;
                            else if (2.0d * temp3[i] < 1.0d)
                                clr[i] = temp2;
                            else if (3.0d * temp3[i] < 2.0d)
                                clr[i] = temp1 + (temp2 - temp1) * ((2.0f / 3.0d) - temp3[i]) * 6.0;
                            else
                                clr[i] = temp1;
                        }

                        r = clr[0];
                        g = clr[1];
                        b = clr[2];
                    }
                }

                // Channels are truncated, not rounded: 0.5 × 255 = 127.5 becomes 127.
                return Color.FromArgb(
                    Alpha,
                    (int)(255.0d * r),
                    (int)(255.0d * g),
                    (int)(255.0d * b)
                );
            }
        }

        public float Saturation
        {
            get { return s; }
            // Clamped to [0, 1] like luminance; 0 makes RGB return a gray.
            set { s = (float)Math.Max(Math.Min(1.0d, value), 0.0d); }
        }
        #endregion
    }

}
