using System.Windows;
using System.Xml;

namespace SatmonPageEditor.Models.PageTree
{
    /// <summary>
    /// A page of the page directory: its title as the text, a hotlink relative to the directory
    /// page, and the name of its icon. Saved as a PageNode element.
    /// </summary>
    public class PageNode : NodeBase
    {
        public static readonly DependencyProperty HotlinkProperty;

        static PageNode()
        {
            RegisterDependencyProperty<string>(out HotlinkProperty, nameof(Hotlink), typeof(PageNode), string.Empty);
        }

        public string Hotlink
        {
            get { return (string)GetValue(HotlinkProperty); }

            set { SetValue(HotlinkProperty, value); }
        }

        public PageNode(XmlElement elem)
        {
            Text = ReadAttribute<string>(elem, "text");
            Hotlink = ReadAttribute<string>(elem, "hotlink");
            Icon = ReadAttribute<string>(elem, "icon");
        }

        public override void Save(XmlDocument doc, XmlElement elem)
        {
            XmlElement pageNodeElement = doc.CreateElement("PageNode");
            elem.AppendChild(pageNodeElement);

            WriteAttribute(pageNodeElement, "text", Text);
            WriteAttribute(pageNodeElement, "hotlink", Hotlink);
            WriteAttribute(pageNodeElement, "icon", Icon);
        }
    }
}
