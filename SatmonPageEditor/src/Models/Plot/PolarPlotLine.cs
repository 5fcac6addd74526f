/*
 * Models one line of a polar plot: an R and a Psi mnemonic with a legend text for each, plus the
 * colour, point and hotlink settings inherited from PlotLineBase. The XML constructor reads them
 * from a PolarPlotLine element. Save writes all of them, the inherited ones too, into a new
 * element under the plot's element.
 */
using System.Xml;

namespace SatmonPageEditor.Models.Plot
{
    public class PolarPlotLine : PlotLineBase
    {
        /// <summary>
        /// All four properties default to an empty string.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RMnemonicProperty;
        public static readonly System.Windows.DependencyProperty PsiMnemonicProperty;
        public static readonly System.Windows.DependencyProperty RLegendTextProperty;
        public static readonly System.Windows.DependencyProperty PsiLegendTextProperty;
        static PolarPlotLine()
        {
            RegisterDependencyProperty(out RMnemonicProperty, "RMnemonic", typeof(PolarPlotLine), string.Empty);
            RegisterDependencyProperty(out PsiMnemonicProperty, "PsiMnemonic", typeof(PolarPlotLine), string.Empty);
            RegisterDependencyProperty(out RLegendTextProperty, "RLegendText", typeof(PolarPlotLine), string.Empty);
            RegisterDependencyProperty(out PsiLegendTextProperty, "PsiLegendText", typeof(PolarPlotLine), string.Empty);
        }

        public string RMnemonic
        {
            get { return (string) GetValue(RMnemonicProperty); }
            set { SetValue(RMnemonicProperty, value); }
        }

        public string PsiMnemonic
        {
            get { return (string) GetValue(PsiMnemonicProperty); }
            set { SetValue(PsiMnemonicProperty, value); }
        }

        public string RLegendText
        {
            get { return (string) GetValue(RLegendTextProperty); }
            set { SetValue(RLegendTextProperty, value); }
        }

        public string PsiLegendText
        {
            get { return (string) GetValue(PsiLegendTextProperty); }
            set { SetValue(PsiLegendTextProperty, value); }
        }

        /// <summary>
        /// The base reads the inherited settings first. The own values use ReadAttribute with no
        /// current value passed, unlike the base reads.
        /// </summary>
        public PolarPlotLine( XmlElement elem )
            : base( elem )
        {
            // Mnemonic attribute names are all lower case and legend names camel case, matching
            // the names Save writes.
            RMnemonic = ReadAttribute<string>(elem, "rmnemonic");
            PsiMnemonic = ReadAttribute<string>(elem, "psimnemonic");
            RLegendText = ReadAttribute<string>(elem, "rLegendText");
            PsiLegendText = ReadAttribute<string>(elem, "psiLegendText");
        }

        public PolarPlotLine()
        {
        }
        /// <summary>
        /// PlotLineBase has no Save, so the four inherited settings are written here under the
        /// names its constructor reads.
        /// </summary>
        public void Save(XmlDocument doc, XmlElement elem)
        {
            XmlElement childElem = doc.CreateElement("PolarPlotLine");
            elem.AppendChild(childElem);
            WriteAttribute(childElem, "rmnemonic", RMnemonic);
            WriteAttribute(childElem, "psimnemonic", PsiMnemonic);
            WriteAttribute(childElem, "rLegendText", RLegendText);
            WriteAttribute(childElem, "psiLegendText", PsiLegendText);
            WriteAttribute(childElem, "lineColour", LineColor);
            WriteAttribute(childElem, "showPointsOnly", ShowPointsOnly);
            WriteAttribute(childElem, "pointSymbol", PointSymbol);
            // Hotlink is left out only when it equals the empty string, its registered default.
            if (Hotlink != string.Empty)
                WriteAttribute(childElem, "hotlink", Hotlink);
        }
    }
}
