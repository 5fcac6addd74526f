/*
 * Shared base for the three plot kinds, holding a relative height (default 1.0) and a title
 * (default empty) as dependency properties. Its XML constructor reads relHeight and title before
 * any subclass constructor body runs. Page calls the abstract Save on each plot child when it
 * writes the page.
 */
using System.Xml;

namespace SatmonPageEditor.Models.Plot
{
    public abstract class PlotBase : ModelBase
    {
        public static readonly System.Windows.DependencyProperty RelHeightProperty;
        public static readonly System.Windows.DependencyProperty TitleProperty;

        static PlotBase()
        {
            RegisterDependencyProperty(out RelHeightProperty, "RelHeight", typeof(PlotBase), 1.0);
            RegisterDependencyProperty(out TitleProperty, "Title", typeof(PlotBase), string.Empty);
        }

        public double RelHeight
        {
            get { return (double) GetValue(RelHeightProperty); }
            set { SetValue(RelHeightProperty, value); }
        }

        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public PlotBase(XmlElement elem)
        {
            RelHeight = TryReadAttribute(elem, "relHeight", RelHeight);
            Title = TryReadAttribute(elem, "title", Title);
        }

        public PlotBase()
        {

        }
        public abstract void Save(XmlDocument doc, XmlElement elem);
    }
}
