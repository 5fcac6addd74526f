namespace SatmonPageEditor.Views.PageTree
{
    using System.Windows;
    using SatmonPageEditor.Models.PageTree;
    using SatmonPageEditor.Utils;

    /// <summary>
    /// The selected node of the page tree. The tree selects one model node at a time (not a
    /// view element), and selecting it shows the folder or the page panel for it.
    /// </summary>
    public class SelectionManager
    {
        #region Vars
        /// <summary>singleton instance</summary>
        private static SelectionManager mSelectionManager = null;
        /// <summary>the selected node</summary>
        private NodeBase mSelectedItem = null;
        #endregion

        #region Attributes
        /// <summary>Singleton instance</summary>
        public static SelectionManager Instance
        {
            get
            {
                if (mSelectionManager == null)
                {
                    mSelectionManager = new SelectionManager();
                }
                return mSelectionManager;
            }
        }

        /// <summary>the selected node, or null before the first selection</summary>
        public NodeBase SelectedItem
        {
            get { return mSelectedItem; }
        }

        private SatmonPageEditor.UserControls.DirNodeProperties DirNodeProperties
        {
            get { return ViewManager.GetManager().DirNodeProperties; }
        }
        private SatmonPageEditor.UserControls.PageNodeProperties PageNodeProperties
        {
            get { return ViewManager.GetManager().PageNodeProperties; }
        }
        private MainWindow MainWindow
        {
            get { return (MainWindow)Application.Current.MainWindow; }
        }
        #endregion

        /// <summary>Constructor; it must not call ViewManager.GetManager() (see ViewManager)</summary>
        private SelectionManager()
        {
        }

        /// <summary>
        /// Selects node and shows its panel bound to it; a node of another kind is stored but
        /// changes no panel.
        /// </summary>
        public void AddItem(NodeBase node)
        {
            mSelectedItem = node;

            DirNode dirNode = node as DirNode;
            PageNode pageNode = node as PageNode;
            if (dirNode != null)
            {
                DirNodeProperties.DirNode = dirNode;
                DirNodeProperties.CreateBindings();
                DirNodeProperties.Visibility = Visibility.Visible;
                PageNodeProperties.Visibility = Visibility.Collapsed;
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Folder Properties");
            }
            else if (pageNode != null)
            {
                PageNodeProperties.PageNode = pageNode;
                PageNodeProperties.CreateBindings();
                PageNodeProperties.Visibility = Visibility.Visible;
                DirNodeProperties.Visibility = Visibility.Collapsed;
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Page Properties");
            }
        }
    }
}
