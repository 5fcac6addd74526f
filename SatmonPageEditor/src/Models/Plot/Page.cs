/*
 * Holds a plot page's size, time duration and drop flag as dependency properties, and loads and
 * stores the page with its plots as XML. SetSourceDoc lets the base class handle the document
 * first. It then reads the page attributes from the root and builds a TimePlot, ParametricPlot or
 * PolarPlot child for each matching element under the root. Save and SaveToStream build the same
 * XML: the base document, four page attributes, then each PlotBase child appending its own element
 * under the root. Save writes the result to mFileName, while SaveToStream returns it in memory.
 * Init fills the properties from a Config instead of from XML.
 */
using SatmonPageEditor.PageType;
using SatmonPageEditor.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SatmonPageEditor.Models.Plot
{
    /// <summary>
    /// LinePlot Model
    /// </summary>
    public class Page : PageBase
    {
        /// <summary>
        /// Registered in the static constructor with defaults 800, 600, one hour and true; only the
        /// two size properties get a validator.
        /// </summary>
        public static readonly System.Windows.DependencyProperty WidthProperty;
        public static readonly System.Windows.DependencyProperty HeightProperty;
        public static readonly System.Windows.DependencyProperty TimeDurationProperty;
        public static readonly System.Windows.DependencyProperty AllowDropProperty;

        static Page()
        {
            RegisterDependencyProperty(out WidthProperty, "Width", typeof(Page), 800, ValidateWidth);
            RegisterDependencyProperty(out HeightProperty, "Height", typeof(Page), 600, ValidateHeight);
            RegisterDependencyProperty(out TimeDurationProperty, "TimeDuration", typeof(Page), new TimeSpan(1, 0, 0));
            RegisterDependencyProperty(out AllowDropProperty, "AllowDrop", typeof(Page), true);
        }
        public Page()
        {
            // specify plot type
            mType = PageType.PageType.Lineplot;
        }

        /// <summary>
        /// Casts the boxed value straight to int, so the cast throws if it is not an int. Returns
        /// false for 0 or -5 and true for 1 and above.
        /// </summary>
        static bool ValidateWidth(object obj)
        {
            if ((int) obj > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same rule as ValidateWidth: a height of 0 is rejected and 600 passes.
        /// </summary>
        static bool ValidateHeight(object obj)
        {
            if ((int) obj > 0)
                return true;
            else
                return false;
        }

        public int Width
        {
            get { return (int) GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public int Height
        {
            get { return (int) GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public TimeSpan TimeDuration
        {
            get { return (TimeSpan) GetValue(TimeDurationProperty); }
            set { SetValue(TimeDurationProperty, value); }
        }

        public bool AllowDrop
        {
            get { return (bool) GetValue(AllowDropProperty); }
            set { SetValue(AllowDropProperty, value); }
        }

        /// <summary>
        /// Fills the page from a Config rather than from XML: title, page type, size and both
        /// datasource references come from the Plot settings. TimeDuration and AllowDrop keep their
        /// current values.
        /// </summary>
        public override void Init(Config config)
        {
            Title = config.PlotPageTitle;
            mPageType = config.PlotPageType;
            Width = config.PlotWidth;
            Height = config.PlotHeight;
            DataSourceRef = config.PlotDatasourceRef;
            mWriteDatasourceRef = config.PlotWriteDatasourceRef;
        }

        public override XmlDocument SetSourceDoc(XmlDocument doc, Uri sourceUri)
        {
            // The base runs first, and root is taken from the document it returns rather than from
            // the argument.
            doc = base.SetSourceDoc(doc, sourceUri);
            XmlElement root = doc.DocumentElement;

            // read attributes
            Width = TryReadAttribute(root, "width", Width);
            // Each read is given the property's current value with the attribute name. Save and
            // SaveToStream write width, height, timeDuration and allowDrop back under the same
            // names.
            Height = TryReadAttribute(root, "height", Height);
            FontSize = TryReadAttribute(root, "defaultFontSize", FontSize);
            TimeDuration = TryReadAttribute(root, "timeDuration", TimeDuration);
            AllowDrop = TryReadAttribute(root, "allowDrop", AllowDrop);

            // read plot and plot line attributes

            foreach( XmlNode node in root.ChildNodes )
            {
                // Text, comment and whitespace nodes fail the cast and are skipped.
                XmlElement elem = node as XmlElement;
                if( elem == null )
                    continue;
                // Names are lowered before comparing, so TimePlot and TIMEPLOT both match.
                // Elements matching none of the three names are ignored, and plots are added in
                // document order.
                if( elem.Name.ToLower()=="timeplot" )
                {
                    // The plot's constructor reads its own attributes and its line children from
                    // elem.
                    TimePlot thePlot = new TimePlot(elem);
                    AddChild(thePlot);
                }
                if( elem.Name.ToLower()== "parametricplot" )
                {
                    ParametricPlot thePlot = new ParametricPlot(elem);
                    AddChild(thePlot);
                }
                if( elem.Name.ToLower()=="polarplot" )
                {
                    PolarPlot thePlot = new PolarPlot( elem );
                    AddChild(thePlot);
                }
            }

            return doc;
        }

        public override XmlDocument Save()
        {
            // Starts from the document the base builds and adds the page attributes to its root.
            XmlDocument doc = base.Save();
            XmlElement root = doc.DocumentElement;


            WriteAttribute(root, "width", Width);
            WriteAttribute(root, "height", Height);
            WriteAttribute(root, "timeDuration", TimeDuration);
            WriteAttribute(root, "allowDrop", AllowDrop);
            // Children that are not PlotBase are skipped. Each plot appends its element under root
            // in child order, which is the order SetSourceDoc reads them back.
            foreach (ModelBase child in Children)
            {
                PlotBase plot = child as PlotBase;
                if (plot != null)
                    plot.Save(doc, root);
            }

            // Writes to mFileName and also returns the document to the caller.
            doc.Save(mFileName);
            return doc;
        }

        public MemoryStream SaveToStream()
        {
            // Builds the same XML as Save, but keeps it in memory instead of writing mFileName.
            XmlDocument doc = base.Save();
            XmlElement root = doc.DocumentElement;


            WriteAttribute(root, "width", Width);
            WriteAttribute(root, "height", Height);
            WriteAttribute(root, "timeDuration", TimeDuration);
            WriteAttribute( root, "allowDrop",AllowDrop );
            foreach (ModelBase child in Children)
            {
                PlotBase plot = child as PlotBase;
                if (plot != null)
                    plot.Save(doc, root);
            }
            var stream = new MemoryStream();
            doc.Save(stream);
            // Rewinds to position 0, so the caller reads the XML from its start rather than from
            // the end where doc.Save left the position.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        public override void CheckPageForInvalidItems(IDictionary<string, IParamDef> paramDefs)
        {
        }

    }
}
