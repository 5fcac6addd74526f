using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using SatmonPageEditor.Project;

namespace SatmonPageEditor.Models
{
    /// <summary>
    /// The shared base of the page models. It holds the root attributes every page file carries
    /// (type string, title, colours, data source reference), the file the page came from, and the
    /// two page checks whose results go to the views through public delegates.
    /// </summary>
    public abstract class PageBase : ModelBase
    {
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty BackColorProperty;
        public static readonly DependencyProperty ForeColorProperty;
        public static readonly DependencyProperty DatasourceRefProperty;
        public static readonly DependencyProperty FontNameProperty;
        public static readonly DependencyProperty FontSizeProperty;

        /// <summary>
        /// The kind of page, set by each page's constructor.
        /// </summary>
        protected PageType.PageType mType = PageType.PageType.None;

        /// <summary>
        /// The type string written to the root "type" attribute; it is read back on load.
        /// </summary>
        protected string mPageType = string.Empty;

        /// <summary>
        /// The data source reference is written only when this is set.
        /// </summary>
        protected bool mWriteDatasourceRef;

        /// <summary>
        /// Empty until the page is loaded or saved under a name.
        /// </summary>
        protected string mFileName = string.Empty;

        /// <summary>
        /// Raised by CheckPageForInvalidItems with the items that failed the check.
        /// </summary>
        public EventHandler<CheckPageEventArgs> OnCheckPageForInvalidItems;

        /// <summary>
        /// Raised by CheckPageForOverlappingItems with the items that overlap.
        /// </summary>
        public EventHandler<CheckPageEventArgs> OnCheckPageForOverlappingItems;

        /// <summary>
        /// Colours start empty, so a page whose kind does not use them writes none. The font is
        /// the one the editor draws the page with (in WPF units); it is not written to the file.
        /// </summary>
        static PageBase()
        {
            RegisterDependencyProperty(out TitleProperty, "Title", typeof(PageBase), string.Empty);
            RegisterDependencyProperty(out BackColorProperty, "BackColor", typeof(PageBase), string.Empty);
            RegisterDependencyProperty(out ForeColorProperty, "ForeColor", typeof(PageBase), string.Empty);
            RegisterDependencyProperty(out DatasourceRefProperty, "DataSourceRef", typeof(PageBase), string.Empty);
            RegisterDependencyProperty(out FontNameProperty, "FontName", typeof(PageBase), "Courier New");
            RegisterDependencyProperty(out FontSizeProperty, "FontSize", typeof(PageBase), 16.0);
        }

        #region Properties

        public PageType.PageType Type
        {
            get { return mType; }
        }

        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string BackColor
        {
            get { return (string)GetValue(BackColorProperty); }
            set { SetValue(BackColorProperty, value); }
        }

        public string ForeColor
        {
            get { return (string)GetValue(ForeColorProperty); }
            set { SetValue(ForeColorProperty, value); }
        }

        public string DataSourceRef
        {
            get { return (string)GetValue(DatasourceRefProperty); }
            set { SetValue(DatasourceRefProperty, value); }
        }

        public string FontName
        {
            get { return (string)GetValue(FontNameProperty); }
            set { SetValue(FontNameProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        #endregion

        /// <summary>
        /// Accepts only positive sizes. Zero and negative values are rejected.
        /// </summary>
        protected static bool ValidateSize(object obj)
        {
            return (int)obj > 0;
        }

        /// <summary>
        /// Sets the starting values of a new page from the configuration. A loaded page is
        /// initialised first and then overwritten from its file.
        /// </summary>
        public abstract void Init(Config config);

        /// <summary>
        /// Reads the root attributes shared by all pages, keeping the current (initial) values for
        /// any that are missing, and remembers the file the page came from.
        /// </summary>
        public virtual XmlDocument SetSourceDoc(XmlDocument doc, Uri sourceUri)
        {
            mFileName = sourceUri.LocalPath;

            XmlElement root = doc.DocumentElement;
            mPageType = TryReadAttribute(root, "type", mPageType);
            // An empty title or data source reference is a value of its own (Save writes it), so
            // only a missing one keeps the initial value.
            Title = root.HasAttribute("title") ? root.GetAttribute("title") : Title;
            DataSourceRef = root.HasAttribute("datasourceRef") ? root.GetAttribute("datasourceRef") : DataSourceRef;
            BackColor = TryReadAttribute(root, "backColor", BackColor);
            ForeColor = TryReadAttribute(root, "foreColor", ForeColor);
            return doc;
        }

        /// <summary>
        /// Builds a new document with the root Page element and the shared attributes. The
        /// document is returned without being written; the pages add their own content and write
        /// it to FileName.
        /// </summary>
        public virtual XmlDocument Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Page");
            doc.AppendChild(root);

            WriteAttribute(root, "type", mPageType);
            WriteAttribute(root, "title", Title);
            if (mWriteDatasourceRef)
            {
                WriteAttribute(root, "datasourceRef", DataSourceRef);
            }
            if (!string.IsNullOrEmpty(BackColor))
            {
                WriteAttribute(root, "backColor", BackColor);
            }
            if (!string.IsNullOrEmpty(ForeColor))
            {
                WriteAttribute(root, "foreColor", ForeColor);
            }
            return doc;
        }

        /// <summary>
        /// Finds the items whose parameter is not in the database and raises
        /// OnCheckPageForInvalidItems with them.
        /// </summary>
        public abstract void CheckPageForInvalidItems(IDictionary<string, IParamDef> paramDefs);

        /// <summary>
        /// Pages without a grid have nothing that can overlap.
        /// </summary>
        public virtual void CheckPageForOverlappingItems()
        {
        }
    }
}
