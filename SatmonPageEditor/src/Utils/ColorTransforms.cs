/*
 * Exposes color transforms as static ColorTransform fields, each wrapping a private function that
 * maps a System.Drawing Color to a new Color. Most transforms work in HSL through HSLColor:
 * inversion flips luminance, and grayscale sets saturation to zero. HSLColor.FromRGB keeps the
 * input's alpha, so these transforms keep transparency.
 */
using System.Drawing;


namespace SatmonPageEditor.Utils
{
    public static class ColorTransforms
    {
        static Color HSBInvertImpl(Color c)
        {
            HSBColor color = new HSBColor(c);
            return HSBColor.FromHSB(new HSBColor(color.A,
                                                 color.H,
                                                 color.S,
                                                 255 - color.B));
        }

        /// <summary>
        /// Example: luminance 0.2 is flipped to 0.8 and then scaled to 0.528. Only black, which
        /// flips to 1, skips the scaling and becomes full white.
        /// </summary>
        static Color HSLInvertEnhanceContrastImpl(Color c)
        {
            HSLColor hsl = HSLColor.FromRGB(c);
            hsl.Luminance = 1 - hsl.Luminance;

            if (hsl.Luminance < 1.0f)
            {
                hsl.Luminance *= 0.66f;
            }
            return hsl.RGB;
        }

        static Color HSLInvertImpl(Color c)
        {
            HSLColor hsl = HSLColor.FromRGB(c);
            hsl.Luminance = 1 - hsl.Luminance;
            return hsl.RGB;
        }

        static Color IdentityImpl(Color c)
        {
            return c;
        }

        static Color InvertImpl(Color c)
        {
            return HSLInvertImpl(c);
        }

        /// <summary>
        /// Inverts first and then removes saturation, so the gray level comes from the inverted
        /// luminance.
        /// </summary>
        static Color InvertToGrayscaleImpl(Color c)
        {
            return ToGrayscaleImpl(InvertImpl(c));
        }

        static Color ToGrayscaleImpl(Color c)
        {
            HSLColor hsl = HSLColor.FromRGB(c);
            hsl.Saturation = 0;
            return hsl.RGB;
        }

        /// <summary>
        /// Static fields, so every caller shares the same delegate-wrapping instances.
        /// </summary>
        public static readonly ColorTransform Identity = new ColorTransform(IdentityImpl);
        public static readonly ColorTransform Invert = new ColorTransform(InvertImpl);
        public static readonly ColorTransform InvertToGrayscale = new ColorTransform(InvertToGrayscaleImpl);
        public static readonly ColorTransform InvertEnhanceContrast = new ColorTransform(HSLInvertEnhanceContrastImpl);
        public static readonly ColorTransform ToGrayscale = new ColorTransform(ToGrayscaleImpl);
    }
}
