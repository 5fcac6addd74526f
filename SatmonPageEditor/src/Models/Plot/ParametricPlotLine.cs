/*
 * Models one line of a parametric plot: a mnemonic and a legend text for each axis, on top of the
 * colour, point and hotlink settings from PlotLineBase. The XML constructor reads these from a
 * ParametricPlotLine element. Save writes them, the inherited ones included, into a new element
 * under the plot's element.
 */
using System.Xml;

namespace SatmonPageEditor.Models.Plot
{
    public class ParametricPlotLine : PlotLineBase
    {
        /// <summary>
        /// Four string properties, each defaulting to an empty string.
        /// </summary>
        public static readonly System.Windows.DependencyProperty XMnemonicProperty;
        public static readonly System.Windows.DependencyProperty YMnemonicProperty;
        public static readonly System.Windows.DependencyProperty XLegendTextProperty;
        public static readonly System.Windows.DependencyProperty YLegendTextProperty;

        static ParametricPlotLine()
        {
            RegisterDependencyProperty(out XMnemonicProperty, "XMnemonic", typeof(ParametricPlotLine), string.Empty);
            RegisterDependencyProperty(out YMnemonicProperty, "YMnemonic", typeof(ParametricPlotLine), string.Empty);
            RegisterDependencyProperty(out XLegendTextProperty, "XLegendText", typeof(ParametricPlotLine), string.Empty);
            RegisterDependencyProperty(out YLegendTextProperty, "YLegendText", typeof(ParametricPlotLine), string.Empty);
        }

        public string XMnemonic
        {
            get { return (string) GetValue(XMnemonicProperty); }
            set { SetValue(XMnemonicProperty, value); }
        }

        public string YMnemonic
        {
            get { return (string) GetValue(YMnemonicProperty); }
            set { SetValue(YMnemonicProperty, value); }
        }

        public string XLegendText
        {
            get { return (string) GetValue(XLegendTextProperty); }
            set { SetValue(XLegendTextProperty, value); }
        }

        public string YLegendText
        {
            get { return (string) GetValue(YLegendTextProperty); }
            set { SetValue(YLegendTextProperty, value); }
        }

        /// <summary>
        /// PlotLineBase reads colour, point settings and hotlink first. The four own values use
        /// ReadAttribute with no current value passed, unlike the base reads.
        /// </summary>
        public ParametricPlotLine(XmlElement elem)
            : base(elem)
        {
            // Mnemonic attributes are spelled all in lower case and the legend ones in camel case;
            // Save uses the same spellings, so they load back.
            XMnemonic = ReadAttribute<string>(elem, "xmnemonic");
            YMnemonic = ReadAttribute<string>(elem, "ymnemonic");
            XLegendText = ReadAttribute<string>(elem, "xLegendText");
            YLegendText = ReadAttribute<string>(elem, "yLegendText");
        }

        public ParametricPlotLine()
        {
        }

        /// <summary>
        /// Writes the inherited settings itself, because PlotLineBase has no Save. lineColour is
        /// the name PlotLineBase reads the colour back from.
        /// </summary>
        public void Save(XmlDocument doc, XmlElement elem)
        {
            XmlElement childElem = doc.CreateElement("ParametricPlotLine");
            elem.AppendChild(childElem);
            WriteAttribute(childElem, "xmnemonic", XMnemonic);
            WriteAttribute(childElem, "ymnemonic", YMnemonic);
            WriteAttribute(childElem, "xLegendText", XLegendText);
            WriteAttribute(childElem, "yLegendText", YLegendText);
            WriteAttribute(childElem, "lineColour", LineColor);
            WriteAttribute(childElem, "showPointsOnly", ShowPointsOnly);
            WriteAttribute(childElem, "pointSymbol", PointSymbol);
            // Only a null Hotlink is left out, so an empty one is still written.
            if (Hotlink != null)
                WriteAttribute(childElem, "hotlink", Hotlink);
        }
    }
}
