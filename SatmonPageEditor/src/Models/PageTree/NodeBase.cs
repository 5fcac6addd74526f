/*
 * Abstract base for page tree nodes that exposes Text and Icon as dependency properties, both
 * defaulting to an empty string, and requires each subclass to write itself into XML through Save.
 */
using System.Windows;
using System.Xml;

namespace SatmonPageEditor.Models.PageTree
{
    public abstract class NodeBase : ModelBase
    {
        public static readonly DependencyProperty TextProperty;

        public static readonly DependencyProperty IconProperty;

        /// <summary>
        /// Registers both properties once, before any instance can call GetValue on them.
        /// </summary>
        static NodeBase()
        {
            RegisterDependencyProperty<string>(out TextProperty, nameof(Text), typeof(NodeBase), string.Empty);
            RegisterDependencyProperty<string>(out IconProperty, nameof(Icon), typeof(NodeBase), string.Empty);
        }

        /// <summary>
        /// The document is passed with the element because new XML nodes must be created by the
        /// document that owns elem.
        /// </summary>
        public abstract void Save(XmlDocument doc, XmlElement elem);

        public virtual string? Text
        {
            get { return (string)GetValue(TextProperty); }

            set { SetValue(TextProperty, value); }
        }

        public virtual string? Icon
        {
            get { return (string)GetValue(IconProperty); }

            set { SetValue(IconProperty, value); }
        }
    }
}
