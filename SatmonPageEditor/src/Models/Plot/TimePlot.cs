/*
 * Models one time plot with a single Y axis: range, transform, auto-scaling and a scale caption,
 * held as dependency properties. The XML constructor lets PlotBase read relHeight and title, reads
 * the Y attributes, then adds a TimePlotLine for each matching child element. Save appends a
 * TimePlot element under the given parent with the same attribute names. It then passes that
 * element to the Save of each TimePlotLine child.
 */
using System;
using System.Xml;

namespace SatmonPageEditor.Models.Plot
{
    public class TimePlot : PlotBase
    {
        /// <summary>
        /// Defaults are a Y range of 0 to 1, a linear transform, auto-scaling off in Rounding mode
        /// and an empty caption. No X range is held here.
        /// </summary>
        public static readonly System.Windows.DependencyProperty YMinProperty;
        public static readonly System.Windows.DependencyProperty YMaxProperty;
        public static readonly System.Windows.DependencyProperty YTransformProperty;
        public static readonly System.Windows.DependencyProperty YAutoScaleEnabledProperty;
        public static readonly System.Windows.DependencyProperty YAutoScaleModeProperty;
        public static readonly System.Windows.DependencyProperty YScaleCaptionProperty;

        static TimePlot()
        {
            RegisterDependencyProperty(out YMinProperty, "YMin", typeof(TimePlot), 0.0);
            RegisterDependencyProperty(out YMaxProperty, "YMax", typeof(TimePlot), 1.0);
            RegisterDependencyProperty(out YTransformProperty, "YTransform", typeof(TimePlot), ScaleMode.Linear);
            RegisterDependencyProperty(out YAutoScaleEnabledProperty, "YAutoScaleEnabled", typeof(TimePlot), false);   
            RegisterDependencyProperty(out YAutoScaleModeProperty, "YAutoScaleMode", typeof(TimePlot), AutoScalerMode.Rounding);
            RegisterDependencyProperty(out YScaleCaptionProperty, "YScaleCaption", typeof(TimePlot), string.Empty);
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

        public string YScaleCaption
        {
            get { return (string) GetValue(YScaleCaptionProperty); }
            set { SetValue(YScaleCaptionProperty, value); }
        }

        /// <summary>
        /// base(elem) reads relHeight and title before these reads.
        /// </summary>
        public TimePlot(XmlElement elem)
            : base(elem)
        {
            // Each read passes the current value with the attribute name, and the names match what
            // Save writes.
            YMin = TryReadAttribute(elem, "yMin", YMin);
            YMax = TryReadAttribute(elem, "yMax", YMax);
            YTransform = TryReadAttribute(elem, "yTransform", YTransform);
            YAutoScaleEnabled = TryReadAttribute(elem, "yAutoScaleEnabled", YAutoScaleEnabled);
            YAutoScaleMode = TryReadAttribute(elem, "yAutoScaleMode", YAutoScaleMode);
            YScaleCaption = TryReadAttribute(elem, "yScaleCaption", YScaleCaption);
            // Element children named timeplotline, in any letter case, become lines in document
            // order; text and other elements are skipped.
            foreach( XmlNode node in elem.ChildNodes )
            {
                XmlElement lineElem = node as XmlElement;
                if( lineElem != null && lineElem.Name.ToLower() == "timeplotline" )
                {
                    TimePlotLine plotLine = new TimePlotLine(lineElem);
                    AddChild(plotLine);
                }
            }
        }
        /// <summary>
        /// Leaves Y at 0 to 1 with the other registered defaults.
        /// </summary>
        public TimePlot()
        {
        }

        /// <summary>
        /// The element name TimePlot matches timeplot once Page lowercases it on load.
        /// </summary>
        public override void Save(XmlDocument doc, XmlElement elem)
        {
            XmlElement childElem = doc.CreateElement("TimePlot");
            elem.AppendChild(childElem);
            WriteAttribute(childElem, "relHeight", RelHeight);
            // Title is omitted when empty, but yScaleCaption is always written, even when empty.
            if (Title != string.Empty)
                WriteAttribute(childElem, "title", Title);

            WriteAttribute(childElem, "yMin", YMin);
            WriteAttribute(childElem, "yMax", YMax);
            WriteAttribute(childElem, "yTransform", YTransform);
            WriteAttribute(childElem, "yAutoScaleEnabled", YAutoScaleEnabled);
            WriteAttribute(childElem, "yAutoScaleMode", YAutoScaleMode);
            WriteAttribute(childElem, "yScaleCaption", YScaleCaption);
            foreach (ModelBase thePlotLine in Children)
            {
                // An exact type match: only TimePlotLine children are saved, in child order.
                if (thePlotLine.GetType() == typeof(TimePlotLine))
                {
                    ((TimePlotLine) thePlotLine).Save(doc, childElem);
                }
            }
        }
    }
}
