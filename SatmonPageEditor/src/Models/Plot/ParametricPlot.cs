/*
 * Models one parametric plot with separate X and Y axes, each with a range, a scale transform and
 * auto-scaling settings stored as dependency properties. The XML constructor lets PlotBase read
 * relHeight and title, then reads the axis attributes. It then builds a ParametricPlotLine child
 * for each matching element beneath it. Save reverses this: it appends a ParametricPlot element to
 * the given parent with the same attribute names, and each line child appends itself beneath that
 * element. The parameterless constructor leaves every axis at its registered default.
 */
using System.Xml;

namespace SatmonPageEditor.Models.Plot
{
    public class ParametricPlot : PlotBase
    {
        /// <summary>
        /// Ten properties in two mirrored groups of five, one per axis. The static constructor
        /// gives both axes the range 0 to 1, a linear transform, auto-scaling off and Rounding
        /// mode.
        /// </summary>
        public static readonly System.Windows.DependencyProperty XMinProperty;
        public static readonly System.Windows.DependencyProperty XMaxProperty;
        public static readonly System.Windows.DependencyProperty XTransformProperty;
        public static readonly System.Windows.DependencyProperty XAutoScaleEnabledProperty;
        public static readonly System.Windows.DependencyProperty XAutoScaleModeProperty;
        public static readonly System.Windows.DependencyProperty YMinProperty;
        public static readonly System.Windows.DependencyProperty YMaxProperty;
        public static readonly System.Windows.DependencyProperty YTransformProperty;
        public static readonly System.Windows.DependencyProperty YAutoScaleEnabledProperty;
        public static readonly System.Windows.DependencyProperty YAutoScaleModeProperty;
        static ParametricPlot()
        {
            RegisterDependencyProperty(out XMinProperty, "XMin", typeof(ParametricPlot), 0.0);
            RegisterDependencyProperty(out XMaxProperty, "XMax", typeof(ParametricPlot), 1.0);
            RegisterDependencyProperty(out XTransformProperty, "XTransform", typeof(ParametricPlot), ScaleMode.Linear);
            RegisterDependencyProperty(out XAutoScaleEnabledProperty, "XAutoScaleEnabled", typeof(ParametricPlot), false);
            RegisterDependencyProperty(out XAutoScaleModeProperty, "XAutoScaleMode", typeof(ParametricPlot), AutoScalerMode.Rounding);
            RegisterDependencyProperty(out YMinProperty, "YMin", typeof(ParametricPlot), 0.0);
            RegisterDependencyProperty(out YMaxProperty, "YMax", typeof(ParametricPlot), 1.0);
            RegisterDependencyProperty(out YTransformProperty, "YTransform", typeof(ParametricPlot), ScaleMode.Linear);
            RegisterDependencyProperty(out YAutoScaleEnabledProperty, "YAutoScaleEnabled", typeof(ParametricPlot), false);
            RegisterDependencyProperty(out YAutoScaleModeProperty, "YAutoScaleMode", typeof(ParametricPlot), AutoScalerMode.Rounding);
        }
        public double XMin
        {
            get { return (double) GetValue(XMinProperty); }
            set { SetValue(XMinProperty, value); }
        }

        public double XMax
        {
            get { return (double) GetValue(XMaxProperty); }
            set { SetValue(XMaxProperty, value); }
        }

        public ScaleMode XTransform
        {
            get { return (ScaleMode) GetValue(XTransformProperty); }
            set { SetValue(XTransformProperty, value); }
        }

        public bool XAutoScaleEnabled
        {
            get { return (bool) GetValue(XAutoScaleEnabledProperty); }
            set { SetValue(XAutoScaleEnabledProperty, value); }
        }

        public AutoScalerMode XAutoScaleMode
        {
            get { return (AutoScalerMode) GetValue(XAutoScaleModeProperty); }
            set { SetValue(XAutoScaleModeProperty, value); }
        }

        public double YMin
        {
            get { return (double) GetValue(YMinProperty); }
            set { SetValue(YMinProperty, value); }
        }

        public double YMax
        {
            get { return (double) GetValue(YMaxProperty); }
            set { SetValue(YMaxProperty, value); }
        }

        public ScaleMode YTransform
        {
            get { return (ScaleMode) GetValue(YTransformProperty); }
            set { SetValue(YTransformProperty, value); }
        }

        public bool YAutoScaleEnabled
        {
            get { return (bool) GetValue(YAutoScaleEnabledProperty); }
            set { SetValue(YAutoScaleEnabledProperty, value); }
        }

        public AutoScalerMode YAutoScaleMode
        {
            get { return (AutoScalerMode) GetValue(YAutoScaleModeProperty); }
            set { SetValue(YAutoScaleModeProperty, value); }
        }

        /// <summary>
        /// base(elem) runs first, so RelHeight and Title are already read before the axis
        /// attributes.
        /// </summary>
        public ParametricPlot(XmlElement elem)
            : base(elem)
        {
            // Each axis value is read with its current default passed alongside. Attribute names
            // are the camel-case forms Save writes, for example xMin for XMin.
            XMin = TryReadAttribute(elem, "xMin", XMin);
            XMax = TryReadAttribute(elem, "xMax", XMax);
            XTransform = TryReadAttribute(elem, "xTransform", XTransform);
            XAutoScaleEnabled = TryReadAttribute(elem, "xAutoScaleEnabled", XAutoScaleEnabled);
            XAutoScaleMode = TryReadAttribute(elem, "xAutoScaleMode", XAutoScaleMode);
            YMin = TryReadAttribute(elem, "yMin", YMin);
            YMax = TryReadAttribute(elem, "yMax", YMax);
            YTransform = TryReadAttribute(elem, "yTransform", YTransform);
            YAutoScaleEnabled = TryReadAttribute(elem, "yAutoScaleEnabled", YAutoScaleEnabled);
            YAutoScaleMode = TryReadAttribute(elem, "yAutoScaleMode", YAutoScaleMode);
            // Only element children named parametricplotline, in any letter case, become lines.
            // Text nodes and other elements are skipped, and lines keep document order.
            foreach( XmlNode node in elem.ChildNodes )
            {
                XmlElement lineElem = node as XmlElement;
                if( lineElem != null && lineElem.Name.ToLower() == "parametricplotline" )
                {
                    ParametricPlotLine plotLine = new ParametricPlotLine(lineElem);
                    AddChild(plotLine);
                }
            }
        }
        /// <summary>
        /// Leaves every property at its registered default, for example both axes spanning 0 to 1.
        /// </summary>
        public ParametricPlot()
        {
        }
        /// <summary>
        /// Appends a ParametricPlot element under elem. Page lowercases names on load, so this
        /// casing still matches parametricplot.
        /// </summary>
        public override void Save(XmlDocument doc, XmlElement elem)
        {
            XmlElement childElem = doc.CreateElement("ParametricPlot");
            // Appended before its attributes are filled; the attributes set afterwards still land
            // on this same node.
            elem.AppendChild(childElem);
            WriteAttribute(childElem, "relHeight", RelHeight);
            // Title is written only when it is not empty; RelHeight and every axis attribute are
            // always written.
            if (Title != string.Empty)
                WriteAttribute(childElem, "title", Title);
            WriteAttribute(childElem, "xMin", XMin);
            WriteAttribute(childElem, "xMax", XMax);
            WriteAttribute(childElem, "xTransform", XTransform);
            WriteAttribute(childElem, "xAutoScaleEnabled", XAutoScaleEnabled);
            WriteAttribute(childElem, "xAutoScaleMode", XAutoScaleMode);
            WriteAttribute(childElem, "yMin", YMin);
            WriteAttribute(childElem, "yMax", YMax);
            WriteAttribute(childElem, "yTransform", YTransform);
            WriteAttribute(childElem, "yAutoScaleEnabled", YAutoScaleEnabled);
            WriteAttribute(childElem, "yAutoScaleMode", YAutoScaleMode);
            // The GetType equality picks exactly ParametricPlotLine children, so a subclass of it
            // or any other child type is not saved. Lines are written in child order.
            foreach (ModelBase thePlotLine in Children)
            {
                if (thePlotLine.GetType() == typeof(ParametricPlotLine))
                {
                    ((ParametricPlotLine) thePlotLine).Save(doc, childElem);
                }
            }
        }
    }
}
