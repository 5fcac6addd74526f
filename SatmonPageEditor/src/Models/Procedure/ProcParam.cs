using System.Windows;
using System.Xml;

namespace SatmonPageEditor.Models.Procedure
{
    /// <summary>
    /// A procedure row that shows a parameter's name and value next to the value it is expected
    /// to have. It is saved as a LeanProcEntry with a param attribute.
    /// </summary>
    public class ProcParam : ProcBase
    {
        public static readonly DependencyProperty ParamNameProperty;
        public static readonly DependencyProperty OperatorProperty;
        public static readonly DependencyProperty ExpectedProperty;
        public static readonly DependencyProperty ExpectedTextProperty;

        /// <summary>
        /// A new row compares nothing (operator NONE) until an operator and expected value are
        /// chosen.
        /// </summary>
        static ProcParam()
        {
            RegisterDependencyProperty(out ParamNameProperty, nameof(ParamName), typeof(ProcParam), "ParamName");
            RegisterDependencyProperty(out OperatorProperty, nameof(Operator), typeof(ProcParam), ComparisonOperator.NONE);
            RegisterDependencyProperty(out ExpectedProperty, nameof(Expected), typeof(ProcParam), string.Empty);
            RegisterDependencyProperty(out ExpectedTextProperty, nameof(ExpectedText), typeof(ProcParam), string.Empty);
        }

        public string ParamName
        {
            get { return (string)GetValue(ParamNameProperty); }

            set { SetValue(ParamNameProperty, value); }
        }

        public ComparisonOperator Operator
        {
            get { return (ComparisonOperator)GetValue(OperatorProperty); }

            set { SetValue(OperatorProperty, value); }
        }

        /// <summary>
        /// The expected value: a number, a quoted string, or "min,max" for BETWEEN.
        /// </summary>
        public string Expected
        {
            get { return (string)GetValue(ExpectedProperty); }

            set { SetValue(ExpectedProperty, value); }
        }

        /// <summary>
        /// The text shown in the expected column.
        /// </summary>
        public string ExpectedText
        {
            get { return (string)GetValue(ExpectedTextProperty); }

            set { SetValue(ExpectedTextProperty, value); }
        }

        public ProcParam()
        {
        }

        /// <summary>
        /// The param attribute is required; every other attribute keeps its default when missing.
        /// </summary>
        public ProcParam(XmlElement elem)
        {
            ParamName = ReadAttribute<string>(elem, "param");
            Row = TryReadAttribute(elem, "row", Row);
            Operator = TryReadAttribute(elem, "operator", Operator);
            Expected = TryReadAttribute(elem, "expected", Expected);
            ExpectedText = TryReadAttribute(elem, "expectedText", ExpectedText);
            Hotlink = TryReadAttribute(elem, "hotlink", Hotlink);
        }

        public override void Save(XmlDocument doc, XmlElement elem)
        {
            XmlElement entry = doc.CreateElement("LeanProcEntry");
            elem.AppendChild(entry);

            WriteAttribute(entry, "row", Row);
            WriteAttribute(entry, "param", ParamName);
            WriteAttribute(entry, "operator", Operator);
            WriteAttribute(entry, "expected", Expected);
            WriteAttribute(entry, "expectedText", ExpectedText);

            // As for text rows, an empty hotlink is left out.
            if (Hotlink != string.Empty)
            {
                WriteAttribute(entry, "hotlink", Hotlink);
            }
        }

        public override object Clone()
        {
            ProcParam clone = new()
            {
                Row = this.Row,
                Hotlink = this.Hotlink,
                ParamName = this.ParamName,
                Operator = this.Operator,
                Expected = this.Expected,
                ExpectedText = this.ExpectedText,
            };

            return clone;
        }
    }
}
