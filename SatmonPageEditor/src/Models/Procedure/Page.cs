using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using SatmonPageEditor.Project;

namespace SatmonPageEditor.Models.Procedure
{
    /// <summary>
    /// A procedure page: a list of rows, each either plain text or a parameter with its expected
    /// value, shown in order and wrapped into columns. Rows are saved as LeanProcEntry elements.
    /// </summary>
    public class Page : PageBase
    {
        /// <summary>
        /// The type string of procedure pages, as PageTypes registers it.
        /// </summary>
        private const string ProcPageType = "HA.Satmon.LeanProcPage";

        public static readonly DependencyProperty WidthProperty;
        public static readonly DependencyProperty HeightProperty;
        public static readonly DependencyProperty TextWidthProperty;
        public static readonly DependencyProperty ValueWidthProperty;
        public static readonly DependencyProperty ExpectedWidthProperty;
        public static readonly DependencyProperty ProcTextOnlyColorProperty;
        public static readonly DependencyProperty ProcParamTextColorProperty;
        public static readonly DependencyProperty ProcParamValueColorProperty;
        public static readonly DependencyProperty ProcParamExpectedColorProperty;

        /// <summary>
        /// Sizes are in WPF units and must be above zero. The three column widths give the width
        /// of a parameter row's name, value and expected columns.
        /// </summary>
        static Page()
        {
            RegisterDependencyProperty(out WidthProperty, "Width", typeof(Page), 800, ValidateSize);
            RegisterDependencyProperty(out HeightProperty, "Height", typeof(Page), 600, ValidateSize);
            RegisterDependencyProperty(out TextWidthProperty, "TextWidth", typeof(Page), 200, ValidateSize);
            RegisterDependencyProperty(out ValueWidthProperty, "ValueWidth", typeof(Page), 100, ValidateSize);
            RegisterDependencyProperty(out ExpectedWidthProperty, "ExpectedWidth", typeof(Page), 100, ValidateSize);
            RegisterDependencyProperty(out ProcTextOnlyColorProperty, "ProcTextOnlyColor", typeof(Page), "white");
            RegisterDependencyProperty(out ProcParamTextColorProperty, "ProcParamTextColor", typeof(Page), "cyan");
            RegisterDependencyProperty(out ProcParamValueColorProperty, "ProcParamValueColor", typeof(Page), "lime");
            RegisterDependencyProperty(out ProcParamExpectedColorProperty, "ProcParamExpectedColor", typeof(Page), "yellow");
        }

        public Page()
        {
            mType = PageType.PageType.Procedure;
        }

        #region Properties

        public int Width
        {
            get { return (int)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public int Height
        {
            get { return (int)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public int TextWidth
        {
            get { return (int)GetValue(TextWidthProperty); }
            set { SetValue(TextWidthProperty, value); }
        }

        public int ValueWidth
        {
            get { return (int)GetValue(ValueWidthProperty); }
            set { SetValue(ValueWidthProperty, value); }
        }

        public int ExpectedWidth
        {
            get { return (int)GetValue(ExpectedWidthProperty); }
            set { SetValue(ExpectedWidthProperty, value); }
        }

        public string ProcTextOnlyColor
        {
            get { return (string)GetValue(ProcTextOnlyColorProperty); }
            set { SetValue(ProcTextOnlyColorProperty, value); }
        }

        public string ProcParamTextColor
        {
            get { return (string)GetValue(ProcParamTextColorProperty); }
            set { SetValue(ProcParamTextColorProperty, value); }
        }

        public string ProcParamValueColor
        {
            get { return (string)GetValue(ProcParamValueColorProperty); }
            set { SetValue(ProcParamValueColorProperty, value); }
        }

        public string ProcParamExpectedColor
        {
            get { return (string)GetValue(ProcParamExpectedColorProperty); }
            set { SetValue(ProcParamExpectedColorProperty, value); }
        }

        #endregion

        /// <summary>
        /// The configuration names only whether the data source reference is written; the other
        /// starting values are the page's own: a black page with white text in 12 pt Courier New.
        /// </summary>
        public override void Init(Config config)
        {
            Title = "New Procedure Page";
            mPageType = ProcPageType;
            BackColor = "black";
            ForeColor = "white";
            FontName = "Courier New";
            // 12 pt in WPF units (96 per inch), as the alphanumeric page converts its font size.
            FontSize = 12.0 / 0.75;
            mWriteDatasourceRef = config.ProcWriteDatasourceRef;
        }

        /// <summary>
        /// Reads the sizes and colours from the root, keeping the current values for missing
        /// ones, then one row per LeanProcEntry in document order: a parameter row when the entry
        /// has a param attribute, a text row otherwise.
        /// </summary>
        public override XmlDocument SetSourceDoc(XmlDocument doc, Uri sourceUri)
        {
            doc = base.SetSourceDoc(doc, sourceUri);
            XmlElement root = doc.DocumentElement;

            Width = TryReadAttribute(root, "width", Width);
            Height = TryReadAttribute(root, "height", Height);
            TextWidth = TryReadAttribute(root, "textWidth", TextWidth);
            ValueWidth = TryReadAttribute(root, "valueWidth", ValueWidth);
            ExpectedWidth = TryReadAttribute(root, "expectedWidth", ExpectedWidth);
            ProcTextOnlyColor = TryReadAttribute(root, "textOnlyColor", ProcTextOnlyColor);
            ProcParamTextColor = TryReadAttribute(root, "paramTextColor", ProcParamTextColor);
            ProcParamValueColor = TryReadAttribute(root, "paramValueColor", ProcParamValueColor);
            ProcParamExpectedColor = TryReadAttribute(root, "paramExpectedColor", ProcParamExpectedColor);

            foreach (XmlElement elem in root.GetElementsByTagName("LeanProcEntry"))
            {
                if (elem.HasAttribute("param"))
                {
                    AddChild(new ProcParam(elem));
                }
                else
                {
                    AddChild(new ProcTextOnly(elem));
                }
            }

            return doc;
        }

        /// <summary>
        /// Writes the page attributes and the rows in list order, numbering them from 1 so that
        /// moved and inserted rows are saved where they are shown, then writes the file.
        /// </summary>
        public override XmlDocument Save()
        {
            XmlDocument doc = base.Save();
            XmlElement root = doc.DocumentElement;

            WriteAttribute(root, "width", Width);
            WriteAttribute(root, "height", Height);
            WriteAttribute(root, "textWidth", TextWidth);
            WriteAttribute(root, "valueWidth", ValueWidth);
            WriteAttribute(root, "expectedWidth", ExpectedWidth);
            WriteAttribute(root, "textOnlyColor", ProcTextOnlyColor);
            WriteAttribute(root, "paramTextColor", ProcParamTextColor);
            WriteAttribute(root, "paramValueColor", ProcParamValueColor);
            WriteAttribute(root, "paramExpectedColor", ProcParamExpectedColor);

            int row = 1;
            foreach (ModelBase child in Children)
            {
                ProcBase procBase = child as ProcBase;
                if (procBase != null)
                {
                    procBase.Row = row++;
                    procBase.Save(doc, root);
                }
            }

            doc.Save(mFileName);
            return doc;
        }

        /// <summary>
        /// Lists the parameter rows whose parameter is not in the database. Names are matched in
        /// upper case, as on the alphanumeric page.
        /// </summary>
        public override void CheckPageForInvalidItems(IDictionary<string, IParamDef> paramDefs)
        {
            var invalid = new List<ModelBase>();
            foreach (ModelBase item in Children)
            {
                ProcParam procParam = item as ProcParam;
                if (procParam != null && !paramDefs.ContainsKey(procParam.ParamName.ToUpper()))
                {
                    invalid.Add(procParam);
                }
            }

            if (OnCheckPageForInvalidItems != null)
            {
                OnCheckPageForInvalidItems(this, new CheckPageEventArgs(invalid));
            }
        }
    }
}
