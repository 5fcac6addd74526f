/*
 * Models an alphanumeric output field tied to a named parameter, with its display settings held as
 * WPF dependency properties so UI controls can bind to them. The static constructor registers each
 * property together with its default. The XML constructor then overlays values read from element
 * attributes, keeping the current, registered value whenever an attribute is absent. Save writes
 * the settings back as an OutputAlpha child element, and Clone copies the base display fields and
 * every output setting into a new instance.
 */
using System;
using System.Xml;
using System.Windows;

namespace SatmonPageEditor.Models.Alphanumeric
{
    public class OutputAlpha: AlphaBase
    {

        #region Dependency Properties

        /// <summary>
        /// These are assigned only by the static constructor through out parameters; the property
        /// wrappers below read and write them with GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty LengthProperty;
        public static readonly DependencyProperty ParamNameProperty;
        public static readonly DependencyProperty PrecisionProperty;
        public static readonly DependencyProperty ShowTailProperty;
        public static readonly DependencyProperty DisplayFormatProperty;
        public static readonly DependencyProperty LengthCheckProperty;
        public static readonly DependencyProperty TrimProperty;
        public static readonly DependencyProperty AlignmentProperty;
        public static readonly DependencyProperty DefaultValueProperty;

        static OutputAlpha()
        {
            // The defaults registered here, such as a length of 7, a precision of 3, ShowTail true
            // and LengthCheck false, are what the XML constructor falls back to for any missing
            // attribute.
            RegisterDependencyProperty(out LengthProperty, "Length", typeof(OutputAlpha), 7);
            RegisterDependencyProperty(out ParamNameProperty, "ParamName", typeof(OutputAlpha), "ParamName");
            RegisterDependencyProperty(out PrecisionProperty, "Precision", typeof(OutputAlpha), 3);
            RegisterDependencyProperty(out ShowTailProperty, "ShowTail", typeof(OutputAlpha), true);
            RegisterDependencyProperty(out DisplayFormatProperty, "DisplayFormat", typeof(OutputAlpha), DisplayFormat.Default);
            RegisterDependencyProperty(out LengthCheckProperty, "LengthCheck", typeof(OutputAlpha), false);
            RegisterDependencyProperty(out TrimProperty, "Trim", typeof(OutputAlpha), false);
            RegisterDependencyProperty(out AlignmentProperty, "Alignment", typeof(OutputAlpha), Alignment.Default);
            RegisterDependencyProperty(out DefaultValueProperty, "DefaultValue", typeof(OutputAlpha), DefaultValue.EU);


        }

        public string ParamName
        {
            get { return (string)GetValue(ParamNameProperty); }
            set { SetValue(ParamNameProperty, value); }
        }

        /// <summary>
        /// Overrides the base Length so that it is stored in this class's own dependency property.
        /// </summary>
        public override int Length
        {
            get { return (int)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        public bool ShowTail
        {
            get { return (bool)GetValue(ShowTailProperty); }
            set { SetValue(ShowTailProperty, value); }
        }

        public int Precision
        {
            get { return (int)GetValue(PrecisionProperty); }
            set { SetValue(PrecisionProperty, value); }
        }

        public DisplayFormat DisplayFormat
        {
            get { return (DisplayFormat)GetValue(DisplayFormatProperty); }
            set { SetValue(DisplayFormatProperty, value); }
        }

        public bool LengthCheck
        {
            get { return (bool)GetValue(LengthCheckProperty); }
            set { SetValue(LengthCheckProperty, value); }
        }

        public bool Trim
        {
            get { return (bool)GetValue(TrimProperty); }
            set { SetValue(TrimProperty, value); }
        }

        public Alignment Alignment
        {
            get { return (Alignment)GetValue(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }

        public DefaultValue DefaultValue
        {
            get { return (DefaultValue)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        #endregion //Dependency Properties

        #region Constructors

        /// <summary>
        /// Only ParamName is set here; every other setting keeps its registered default.
        /// </summary>
        public OutputAlpha(string paramName) : base()
        {
            ParamName = paramName;
        }

        /// <summary>
        /// Each read passes the property's current value as the fallback, so an absent attribute
        /// leaves the default set by the static constructor.
        /// </summary>
        public OutputAlpha(XmlElement elem) : base(elem)
        {
            this.ParamName = this.TryReadAttribute(elem, "param", this.ParamName);
            this.Length = this.TryReadAttribute(elem, "len", this.Length);
            this.ShowTail = this.TryReadAttribute(elem, "showTail", this.ShowTail);
            this.Precision = this.TryReadAttribute(elem, "precision", this.Precision);
            // Alignment uses its own reader because the attribute holds free text that must be
            // matched to the enum.
            this.Alignment = TryReadAlignmentAttribute(elem, this.Alignment);
            this.DisplayFormat = this.TryReadAttribute(elem, "format", this.DisplayFormat);
            // The stored attribute is the inverted noLengthCheck, so it is read with the fallback
            // negated and the result negated back; for example, noLengthCheck="true" gives
            // LengthCheck false.
            this.LengthCheck = !this.TryReadAttribute(elem, "noLengthCheck", !this.LengthCheck);
            // This read comes second so that a lengthCheck attribute, if present, overrides
            // whatever noLengthCheck produced.
            this.LengthCheck = this.TryReadAttribute(elem, "lengthCheck", this.LengthCheck);
            this.Trim = this.TryReadAttribute(elem, "trim", this.Trim);
            this.DefaultValue = this.TryReadAttribute(elem, "defaultValue", this.DefaultValue);
        }
        #endregion //Constructors

        /// <summary>
        /// Saves the object to XML
        /// </summary>
        /// <param name="doc">the base XML Document</param>
        /// <param name="parent">the element the field is appended to</param>
        public override void Save(XmlDocument doc, XmlElement parent)
        {
            // The element is appended to the parent before its attributes are written.
            XmlElement elem = doc.CreateElement("OutputAlpha");
            parent.AppendChild(elem);
            WriteAttribute(elem, "row", this.Row);
            WriteAttribute(elem, "col", this.Col);
            WriteAttribute(elem, "len", this.Length);
            WriteAttribute(elem, "param", this.ParamName);
            WriteAttribute(elem, "showTail", this.ShowTail);
            WriteAttribute(elem, "precision", this.Precision);

            // align is written only when it is not Default, so a default-aligned field has no
            // attribute and loads back as Default.
            if (this.Alignment != Alignment.Default)
                WriteAttribute(elem, "align", this.Alignment);

            WriteAttribute(elem, "format", this.DisplayFormat);
            // Only the inverted noLengthCheck form is written; the constructor's first LengthCheck
            // read turns it back.
            WriteAttribute(elem, "noLengthCheck", !this.LengthCheck);
            WriteAttribute(elem, "trim", this.Trim);

            // When this setting is off, defaultValue is left out and a reload gets the registered
            // default, DefaultValue.EU.
            if (Config.Instance.IncludeOutputAlphaDefaultValue)
                WriteAttribute(elem, "defaultValue", this.DefaultValue);
        }

        public override object Clone()
        {
            // Starts from the paramName constructor and then copies each inherited and local
            // setting through its property.
            OutputAlpha clone = new OutputAlpha(this.ParamName);
            clone.Col = this.Col;
            clone.Row = this.Row;
            clone.BackColor = this.BackColor;
            clone.ForeColor = this.ForeColor;
            clone.Hotlink = this.Hotlink;
            clone.Length = this.Length;
            clone.ShowTail = this.ShowTail;
            clone.Precision = this.Precision;
            clone.Alignment = this.Alignment;
            clone.DisplayFormat = this.DisplayFormat;
            clone.LengthCheck = this.LengthCheck;
            clone.Trim = this.Trim;
            clone.DefaultValue = this.DefaultValue;
            return clone;
        }

        #region Private Methods
        /// <summary>
        /// Matches the align text without regard to case: left gives Left, center or centre gives
        /// Center, and any other text gives Right. An absent attribute returns the caller's
        /// fallback.
        /// </summary>
        private Alignment TryReadAlignmentAttribute(XmlElement element, Alignment defaultValue)
        {
            if (!element.HasAttribute("align"))
                return defaultValue;

            string alignment = element.GetAttribute("align");
            alignment = alignment.ToLower();

            switch (alignment)
            {
                case "left":
                    return Alignment.Left;
                case "center":
                    return Alignment.Center;
                case "centre":
                    return Alignment.Center;
                default:
                    // Any unrecognised text, including right, maps to Right, so a present
                    // attribute can never produce Default.
                    return Alignment.Right;
            }
        }
        #endregion
    }
}
