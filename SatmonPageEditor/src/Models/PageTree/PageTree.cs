using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using SatmonPageEditor.Project;

namespace SatmonPageEditor.Models.PageTree
{
    /// <summary>
    /// The page directory page: a tree of folders (DirNode) and pages (PageNode) in the format
    /// SatmonPageTreeBuilder writes, with the size of the window it is shown in.
    /// </summary>
    public class PageTree : PageBase
    {
        public static readonly DependencyProperty WidthProperty;
        public static readonly DependencyProperty HeightProperty;

        /// <summary>
        /// Sizes must be above zero; the defaults are those of a generated page tree.
        /// </summary>
        static PageTree()
        {
            RegisterDependencyProperty(out WidthProperty, "Width", typeof(PageTree), 240, ValidateSize);
            RegisterDependencyProperty(out HeightProperty, "Height", typeof(PageTree), 300, ValidateSize);
        }

        public PageTree()
        {
            mType = PageType.PageType.PageTree;
        }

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

        /// <summary>
        /// The starting values are those SatmonPageTreeBuilder writes.
        /// </summary>
        public override void Init(Config config)
        {
            Title = "Page Directory";
            mPageType = "HA.Satmon.DirectoryPage";
            Width = 240;
            Height = 300;
        }

        /// <summary>
        /// Reads the size from the root, keeping the current values for missing ones, then the
        /// folders and pages below the root in document order.
        /// </summary>
        public override XmlDocument SetSourceDoc(XmlDocument doc, Uri sourceUri)
        {
            doc = base.SetSourceDoc(doc, sourceUri);
            XmlElement root = doc.DocumentElement;

            Width = TryReadAttribute(root, "width", Width);
            Height = TryReadAttribute(root, "height", Height);

            DirNode.ReadNodes(this, root);

            return doc;
        }

        /// <summary>
        /// Writes the size and the tree below the root, then writes the file.
        /// </summary>
        public override XmlDocument Save()
        {
            XmlDocument doc = base.Save();
            XmlElement root = doc.DocumentElement;

            WriteAttribute(root, "width", Width);
            WriteAttribute(root, "height", Height);

            DirNode.SaveNodes(this, doc, root);

            doc.Save(mFileName);
            return doc;
        }

        /// <summary>
        /// A page tree names no parameters, so it has nothing to check.
        /// </summary>
        public override void CheckPageForInvalidItems(IDictionary<string, IParamDef> paramDefs)
        {
        }
    }
}
