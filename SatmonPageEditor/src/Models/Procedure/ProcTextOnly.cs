/*
 * A procedure entry holding one line of text, with its row and optional hotlink. It is built from
 * XML attributes, written back as a LeanProcEntry child element, and copied by Clone.
 */
using System.Windows;
using System.Xml;

namespace SatmonPageEditor.Models.Procedure
{
    public class ProcTextOnly : ProcBase
    {
        public static readonly DependencyProperty TextProperty;

        static ProcTextOnly()
        {
            // The default value is the literal "Text", and the validator accepts any value.
            RegisterDependencyProperty<string>(out TextProperty, nameof(Text), typeof(ProcTextOnly), "Text", ValidateText);
        }

        private static bool ValidateText(object obj)
        {
            return true;
        }

        public string? Text
        {
            get { return (string?)GetValue(TextProperty); }

            set { SetValue(TextProperty, value); }
        }

        public ProcTextOnly(XmlElement elem)
        {
            Text = ReadAttribute<string>(elem, "text");
            // A missing row or hotlink attribute leaves the value the property already holds as
            // the fallback.
            Row = TryReadAttribute<int>(elem, "row", Row);
            Hotlink = TryReadAttribute(elem, "hotlink", Hotlink);
        }

        public ProcTextOnly()
        {
        }

        public override void Save(XmlDocument doc, XmlElement elem)
        {
            XmlElement entry = doc.CreateElement("LeanProcEntry");
            elem.AppendChild(entry);

            WriteAttribute(entry, "row", Row);
            WriteAttribute(entry, "text", Text);

            // The hotlink attribute is written only when it is not an empty string.
            if (Hotlink != string.Empty)
            {
                WriteAttribute(entry, "hotlink", Hotlink);
            }
        }

        public override object Clone()
        {
            // The clone is built with the parameterless constructor, and only Row, Hotlink and
            // Text are copied.
            ProcTextOnly clone = new()
            {
                Row = this.Row,
                Hotlink = this.Hotlink,
                Text = this.Text,
            };

            return clone;
        }
    }
}
