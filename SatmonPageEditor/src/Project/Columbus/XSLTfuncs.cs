using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;

namespace SatmonPageEditor.Project.Columbus
{
 /// <summary>
 /// Every method returns double because XPath numbers are doubles, so the stylesheet gets the
 /// result without a type conversion.
 /// </summary>
 class XSLTfuncs 
    {
     //this function is necessary to return PI for sine function in the xslt
     public double GetPI()
     {
         return Math.PI;
     }


     public double GetFontHeight(string FontName, double FontSize, bool FontBold)
     {
         SizeF textSize = new SizeF();
         // The 1x1 bitmap only supplies a Graphics context to measure with; nothing is drawn on
         // it.
         Bitmap bitmap = new Bitmap(1, 1);
         Graphics g = Graphics.FromImage(bitmap);
         FontStyle fs;  //to store the font style: bold or not bold
         if (FontBold) fs = FontStyle.Bold; else fs = FontStyle.Regular;
         // This Font constructor takes the size in points.
         using Font fnt = new Font(FontName, (float)FontSize, fs);
         // "W" stands in for one line of text; the returned height is the font's line height.
         textSize = g.MeasureString("W", fnt);
         g.Dispose();              //necessary measure to avoid mass ammounts of GDI+ exception when exiting the program.
         bitmap.Dispose();
         return textSize.Height;
      
     }
     
     //this functions is needed as there is not .Length function in the xslt
     public double GetStringLength(string testString)
     {
         // Counts UTF-16 code units; a null string throws.
         return testString.Length;
     }

     //determines the text width using Graphics.MeasureString
     public double GetStringWidth(string testString, string FontName, double FontSize, bool FontBold)
     {
         SizeF textSize = new SizeF();
         Bitmap bitmap = new Bitmap(1, 1);
         Graphics g = Graphics.FromImage(bitmap);
         FontStyle fs;  //to store the font style: bold or not bold
         if (FontBold) fs = FontStyle.Bold; else fs = FontStyle.Regular;
         using Font fnt = new Font(FontName, (float)FontSize, fs);
         // The default StringFormat adds padding around the text, so this width is larger than
         // GetMonoSpaceStringWidth gives for the same string.
         textSize = g.MeasureString(testString, fnt);
         g.Dispose();              //necessary measure to avoid mass ammounts of GDI+ exception when exiting the program.
         bitmap.Dispose();

         return textSize.Width;
     }

     //the next two functions (GetWindowExtraHeight and GetWindowExtraWidth) are needed in the xslt to determine the size of the form with the requested file.
     public double GetWindowExtraHeight()
     {
         Form form1 = new Form();
         // The difference is the title bar plus the borders of a default form, e.g. 300 - 261 =
         // 39.
         int heightDiff = form1.Height - form1.ClientSize.Height;
         form1.Dispose();  //releases the resources held by the temporary form.
         return heightDiff;
     }

     public double GetWindowExtraWidth()
     {
         Form form1 = new Form();
         int widthDiff = form1.Width - form1.ClientSize.Width;
         form1.Dispose(); //releases the resources held by the temporary form.
         return widthDiff;
     }

     //determines the text width using Graphics and StringFormat.GenericTypographic
     public double GetMonoSpaceStringWidth(string  testString, string FontName, double FontSize, bool FontBold)
     {
         SizeF textSize = new SizeF();
         Bitmap bitmap = new Bitmap(1, 1);
         Graphics g = Graphics.FromImage(bitmap);
         FontStyle fs;  //to store the font style: bold or not bold
         if (FontBold) fs = FontStyle.Bold; else fs = FontStyle.Regular;
         using Font fnt = new Font(FontName, (float)FontSize, fs);
         // int.MaxValue keeps the text on one line; GenericTypographic drops the padding.
         textSize = g.MeasureString(testString, fnt, int.MaxValue, StringFormat.GenericTypographic);
         g.Dispose();              //necessary measure to avoid mass ammounts of GDI+ exception when exiting the program.
         bitmap.Dispose();

         return textSize.Width;

     }

    }

}
