using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace SatmonPageEditor.Project.TDX
{
    //
    // A set of classes for support of XSLT scripts with more advanced layout.
    // Not possible to populate the XsltArgumentList with a dynamic structure
    // having parameters/functions without having quite a lot of specially
    // names member functions.
    //

    class XSLTfuncs
    {
        public double GetPI()
        {
            return Math.PI;
        }

        //
        // Give the aproximate height of a FONT
        //
        public double GetFontHeight(string FontName, double FontSize, bool FontBold)
        {
            // Returns the height of "W" in the given font, measured on a 1x1 bitmap that serves
            // only as a drawing surface.
            SizeF TheSize = new();

            Bitmap TheMemmap = new(1, 1);
            Graphics TheGraphics;
            TheGraphics = Graphics.FromImage(TheMemmap);

            FontStyle style = FontBold ? FontStyle.Bold : FontStyle.Regular;
            using Font TheFont = new(FontName, (float)FontSize, style);

            TheSize = TheGraphics.MeasureString("W", TheFont);
            TheGraphics.Dispose();
            TheMemmap.Dispose();
            return TheSize.Height;
        }

        /// <summary>
        /// Returns the character count, not a measured width.
        /// </summary>
        public double GetStringLength(string testString)
        {
            return testString.Length;
        }

        //
        // Give aproximate length of the specified string
        // using the font
        //
        public double GetStringWidth(string testString, string FontName, double FontSize, bool FontBold)
        {
            SizeF TheSize = new();

            Bitmap TheMemmap = new(1, 1);
            Graphics TheGraphics;

            TheGraphics = Graphics.FromImage(TheMemmap);

            FontStyle style = FontBold ? FontStyle.Bold : FontStyle.Regular;
            using Font TheFont = new(FontName, (float)FontSize, style);

            TheSize = TheGraphics.MeasureString(testString, TheFont);

            TheGraphics.Dispose();
            TheMemmap.Dispose();

            return TheSize.Width;
        }

        //
        // Compute and return the extra height of a form or window
        // compared with its Client windows space
        //
        public double GetWindowExtraHeight()
        {
            Form myform = new();

            int XSHeight = myform.Height - myform.ClientSize.Height;

            myform.Dispose();

            return XSHeight;
        }

        //
        // Compute and return the extra width of a form or window
        // compared with its Client windows space
        //
        public double GetWindowExtraWidth()
        {
            Form myform = new();

            int XSwidth = myform.Width - myform.ClientSize.Width;

            myform.Dispose();

            return XSwidth;
        }

        //
        // Make monospaced font length for specified string
        //
        public double GetMonoSpaceStringWidth(string testString, string FontName, double FontSize, bool FontBold)
        {
            SizeF TheSize = new();

            Bitmap TheMemmap = new(1, 1);
            Graphics TheGraphics;

            TheGraphics = Graphics.FromImage(TheMemmap);

            FontStyle style = FontBold ? FontStyle.Bold : FontStyle.Regular;
            using Font TheFont = new(FontName, (float)FontSize, style);

            // GenericTypographic with unlimited width drops the padding and line wrapping, giving
            // a tighter width than GetStringWidth.
            TheSize = TheGraphics.MeasureString(testString, TheFont, Int32.MaxValue, StringFormat.GenericTypographic);

            TheGraphics.Dispose();
            TheMemmap.Dispose();

            return TheSize.Width;
        }


    }
}
