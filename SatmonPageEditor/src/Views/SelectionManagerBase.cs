using System.Collections.Generic;
using System.Windows;

namespace SatmonPageEditor.Views
{
    /// <summary>
    /// Common part of the page selection managers: the list of selected elements, the element
    /// selected last and the main window whose property panes the subclasses fill.
    /// </summary>
    public abstract class SelectionManagerBase : ISelectionManager
    {
        #region Vars
        /// <summary>selected elements, in the order they were selected</summary>
        protected List<FrameworkElement> mSelectedItems = new List<FrameworkElement>();
        /// <summary>element selected last</summary>
        protected FrameworkElement mLastSelectedItem = null;
        #endregion

        #region Attributes
        /// <summary>the selected elements</summary>
        public List<FrameworkElement> SelectedItems
        {
            get { return mSelectedItems; }
        }

        /// <summary>returns the bounding rectangle of all selected elements</summary>
        public abstract Rect BoundingRect { get; }

        /// <summary>the application's main window</summary>
        protected MainWindow MainWindow
        {
            get { return (MainWindow)Application.Current.MainWindow; }
        }
        #endregion

        #region Methods
        /// <summary>deselects all elements</summary>
        public abstract void Clear();

        /// <summary>adds an element to the selection</summary>
        public abstract void AddItem(FrameworkElement item);
        #endregion
    }
}
