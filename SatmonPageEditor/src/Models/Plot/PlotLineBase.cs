/*
 * Shared base for plot lines, holding line colour, a points-only flag, a point symbol and a
 * hotlink as dependency properties. The XML constructor reads all four before a subclass reads its
 * own attributes. Writing them is left to each subclass's Save, which must use the same attribute
 * names.
 */
using System.Xml;

namespace SatmonPageEditor.Models.Plot
{
    public abstract class PlotLineBase : ModelBase
    {
        public static readonly System.Windows.DependencyProperty LineColorProperty;
        public static readonly System.Windows.DependencyProperty ShowPointsOnlyProperty;
        public static readonly System.Windows.DependencyProperty PointSymbolProperty;
        public static readonly System.Windows.DependencyProperty HotlinkProperty;

        /// <summary>
        /// Defaults are the colour "blue", no point symbol, points-only off and an empty hotlink.
        /// </summary>
        static PlotLineBase()
        {
            RegisterDependencyProperty(out LineColorProperty, "LineColor", typeof(PlotLineBase), "blue");
            RegisterDependencyProperty(out PointSymbolProperty, "PointSymbol", typeof(PlotLineBase), PointSymbols.None);
            RegisterDependencyProperty(out ShowPointsOnlyProperty, "ShowPointsOnly", typeof(PlotLineBase), false);
            RegisterDependencyProperty(out HotlinkProperty, "Hotlink", typeof(PlotLineBase), string.Empty);
        }

        public string LineColor
        {
            get { return (string) GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }

        public bool ShowPointsOnly
        {
            get { return (bool) GetValue(ShowPointsOnlyProperty); }
            set { SetValue(ShowPointsOnlyProperty, value); }
        }

        public PointSymbols PointSymbol
        {
            get { return (PointSymbols) GetValue(PointSymbolProperty); }
            set { SetValue(PointSymbolProperty, value); }
        }

        public string Hotlink
        {
            get { return (string) GetValue(HotlinkProperty); }
            set { SetValue(HotlinkProperty, value); }
        }

        public PlotLineBase( XmlElement elem )
        {
            // The attribute is named lineColour while the property is LineColor. Subclasses must
            // write the lineColour spelling for the colour to load again.
            LineColor = TryReadAttribute( elem, "lineColour", LineColor );
            ShowPointsOnly = TryReadAttribute( elem, "showPointsOnly", ShowPointsOnly );
            PointSymbol = TryReadAttribute( elem, "pointSymbol", PointSymbol );
            Hotlink = TryReadAttribute( elem, "hotlink", Hotlink );
        }

        /// <summary>
        /// Leaves all four properties at their registered defaults.
        /// </summary>
        public PlotLineBase()
        {
            
        }
    }
}
