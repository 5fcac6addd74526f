/*
 * Models one polar plot with an R axis and a Psi axis stored as dependency properties. R has
 * range, transform and auto-scaling settings, while Psi has only range and transform. The XML
 * constructor lets PlotBase read relHeight and title, reads the axis attributes, then adds a
 * PolarPlotLine for each matching child element. Save mirrors this: it appends a PolarPlot element
 * with the same attribute names and lets each line child append itself below.
 */
using System;
using System.Xml;

namespace SatmonPageEditor.Models.Plot
{
    public class PolarPlot : PlotBase
    {
        /// <summary>
        /// R has five properties and Psi three. Psi has no auto-scale enabled or mode setting, so
        /// none is read or written for it.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RMinProperty;
        public static readonly System.Windows.DependencyProperty RMaxProperty;
        public static readonly System.Windows.DependencyProperty RTransformProperty;
        public static readonly System.Windows.DependencyProperty RAutoScaleEnabledProperty;
        public static readonly System.Windows.DependencyProperty RAutoScaleModeProperty;
        public static readonly System.Windows.DependencyProperty PsiMinProperty;
        public static readonly System.Windows.DependencyProperty PsiMaxProperty;
        public static readonly System.Windows.DependencyProperty PsiTransformProperty;

        static PolarPlot()
        {
            RegisterDependencyProperty(out RMinProperty, "RMin", typeof(PolarPlot), 0.0);
            RegisterDependencyProperty(out RMaxProperty, "RMax", typeof(PolarPlot), 1.0);
            RegisterDependencyProperty(out RTransformProperty, "RTransform", typeof(PolarPlot), ScaleMode.Linear );
            RegisterDependencyProperty(out RAutoScaleEnabledProperty, "RAutoScaleEnabled", typeof(PolarPlot), false);
            RegisterDependencyProperty(out RAutoScaleModeProperty, "RAutoScaleMode", typeof(PolarPlot), AutoScalerMode.Rounding);
            RegisterDependencyProperty(out PsiMinProperty, "PsiMin", typeof(PolarPlot), 0.0);
            // The default Psi range is 0 to 2π, about 6.283, while R defaults to 0 to 1.
            RegisterDependencyProperty(out PsiMaxProperty, "PsiMax", typeof(PolarPlot), 2.0*Math.PI);
            RegisterDependencyProperty(out PsiTransformProperty, "PsiTransform", typeof(PolarPlot), ScaleMode.Linear);
        }

        public double RMin
        {
            get { return (double) GetValue(RMinProperty); }
            set { SetValue(RMinProperty, value); }
        }

        public double RMax
        {
            get { return (double) GetValue(RMaxProperty); }
            set { SetValue(RMaxProperty, value); }
        }

        public ScaleMode RTransform
        {
            get { return (ScaleMode) GetValue(RTransformProperty); }
            set { SetValue(RTransformProperty, value); }
        }

        public bool RAutoScaleEnabled
        {
            get { return (bool) GetValue(RAutoScaleEnabledProperty); }
            set { SetValue(RAutoScaleEnabledProperty, value); }
        }

        public AutoScalerMode RAutoScaleMode
        {
            get { return (AutoScalerMode) GetValue(RAutoScaleModeProperty); }
            set { SetValue(RAutoScaleModeProperty, value); }
        }

        public double PsiMin
        {
            get { return (double) GetValue(PsiMinProperty); }
            set { SetValue(PsiMinProperty, value); }
        }

        public double PsiMax
        {
            get { return (double) GetValue(PsiMaxProperty); }
            set { SetValue(PsiMaxProperty, value); }
        }

        public ScaleMode PsiTransform
        {
            get { return (ScaleMode) GetValue(PsiTransformProperty); }
            set { SetValue(PsiTransformProperty, value); }
        }

        /// <summary>
        /// base(elem) reads relHeight and title before these axis reads.
        /// </summary>
        public PolarPlot(XmlElement elem)
            : base(elem)
        {
            // Each read passes the current default with the attribute name. The names match those
            // Save writes, for example psiMax for PsiMax.
            RMin = TryReadAttribute(elem, "rMin", RMin);
            RMax = TryReadAttribute(elem, "rMax", RMax);
            RTransform = TryReadAttribute(elem, "rTransform", RTransform);
            RAutoScaleEnabled = TryReadAttribute(elem, "rAutoScaleEnabled", RAutoScaleEnabled);
            RAutoScaleMode = TryReadAttribute(elem, "rAutoScaleMode", RAutoScaleMode);
            PsiMin = TryReadAttribute(elem, "psiMin", PsiMin);
            PsiMax = TryReadAttribute(elem, "psiMax", PsiMax);
            PsiTransform = TryReadAttribute(elem, "psiTransform", PsiTransform);
            // Element children named polarplotline, in any letter case, become lines in document
            // order; other nodes are skipped.
            foreach( XmlNode node in elem.ChildNodes )
            {
                XmlElement lineElem = node as XmlElement;
                if( lineElem != null && lineElem.Name.ToLower() == "polarplotline" )
                {
                    PolarPlotLine plotLine = new PolarPlotLine(lineElem);
                    AddChild(plotLine);
                }
            }
        }
        /// <summary>
        /// Leaves R at 0 to 1, Psi at 0 to 2π, and every other property at its default.
        /// </summary>
        public PolarPlot()
        {
        }

        /// <summary>
        /// Adds a PolarPlot element under elem. Page lowercases names on load, so this matches
        /// polarplot.
        /// </summary>
        public override void Save(XmlDocument doc, XmlElement elem)
        {
            XmlElement childElem = doc.CreateElement("PolarPlot");
            elem.AppendChild(childElem);
            WriteAttribute(childElem, "relHeight", RelHeight);
            // Title is written only when it is not empty; every other attribute is always written.
            if (Title != string.Empty)
                WriteAttribute(childElem, "title", Title );
            WriteAttribute(childElem, "rMin", RMin);
            WriteAttribute(childElem, "rMax", RMax);
            WriteAttribute(childElem, "rTransform", RTransform);
            WriteAttribute(childElem, "rAutoScaleEnabled", RAutoScaleEnabled);
            WriteAttribute(childElem, "rAutoScaleMode", RAutoScaleMode);
            WriteAttribute(childElem, "psiMin", PsiMin);
            WriteAttribute(childElem, "psiMax", PsiMax);
            WriteAttribute(childElem, "psiTransform", PsiTransform);
            foreach (ModelBase thePlotLine in Children)
            {
                // An exact type test: only PolarPlotLine children are saved, so a subclass of it
                // would be skipped.
                if (thePlotLine.GetType() == typeof(PolarPlotLine))
                {
                    ((PolarPlotLine) thePlotLine).Save(doc, childElem);
                }
            }
        }
    }
}
