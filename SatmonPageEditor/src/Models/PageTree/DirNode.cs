using System.Xml;

namespace SatmonPageEditor.Models.PageTree
{
    /// <summary>
    /// A folder of the page directory, saved as a DirNode element that holds its folders and
    /// pages in order.
    /// </summary>
    public class DirNode : NodeBase
    {
        /// <summary>
        /// Reads the folder name and, recursively, its DirNode and PageNode children.
        /// </summary>
        public DirNode(XmlElement elem)
        {
            Text = ReadAttribute<string>(elem, "text");
            ReadNodes(this, elem);
        }

        public override void Save(XmlDocument doc, XmlElement elem)
        {
            XmlElement dirNodeElement = doc.CreateElement("DirNode");
            elem.AppendChild(dirNodeElement);

            WriteAttribute(dirNodeElement, "text", Text);

            SaveNodes(this, doc, dirNodeElement);
        }

        /// <summary>
        /// Adds a node for each DirNode and PageNode element directly below elem, in document
        /// order; other elements are skipped.
        /// </summary>
        internal static void ReadNodes(ModelBase parent, XmlElement elem)
        {
            foreach (XmlNode node in elem.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                {
                    continue;
                }

                if (child.Name == "DirNode")
                {
                    parent.AddChild(new DirNode(child));
                }
                else if (child.Name == "PageNode")
                {
                    parent.AddChild(new PageNode(child));
                }
            }
        }

        /// <summary>
        /// Appends an element for each node below parent to elem, in list order.
        /// </summary>
        internal static void SaveNodes(ModelBase parent, XmlDocument doc, XmlElement elem)
        {
            foreach (ModelBase child in parent.Children)
            {
                NodeBase node = child as NodeBase;
                if (node != null)
                {
                    node.Save(doc, elem);
                }
            }
        }
    }
}
