using System;
using System.Windows;
using System.Xml;

namespace SatmonPageEditor.Models.Procedure
{
    /// <summary>
    /// The shared base of the rows of a procedure page. Each row is saved as a LeanProcEntry
    /// element carrying its row number and an optional hotlink.
    /// </summary>
    public abstract class ProcBase : ModelBase, ICloneable
    {
        public static readonly DependencyProperty RowProperty;
        public static readonly DependencyProperty HotlinkProperty;

        static ProcBase()
        {
            RegisterDependencyProperty(out RowProperty, nameof(Row), typeof(ProcBase), 1);
            RegisterDependencyProperty(out HotlinkProperty, nameof(Hotlink), typeof(ProcBase), string.Empty);
        }

        /// <summary>
        /// The 1-based position of the row on the page; the page renumbers it on save.
        /// </summary>
        public int Row
        {
            get { return (int)GetValue(RowProperty); }

            set { SetValue(RowProperty, value); }
        }

        public string Hotlink
        {
            get { return (string)GetValue(HotlinkProperty); }

            set { SetValue(HotlinkProperty, value); }
        }

        public abstract void Save(XmlDocument doc, XmlElement elem);

        public abstract object Clone();
    }
}
