namespace SatmonPageEditor.Views.PageTree
{
    /// <summary>
    /// Process-wide access point to the page-tree editor's tree view, selection, property panels
    /// and controller. Unlike the other ViewManagers it is reached through GetManager().
    /// </summary>
    public class ViewManager
    {
        private static ViewManager mManager;

        private PageTreeUserControl mPageTree;
        private SelectionManager mSelectionManager;
        private SatmonPageEditor.UserControls.PageTreeProperties mPageProperties;
        private SatmonPageEditor.UserControls.DirNodeProperties mDirNodeProperties;
        private SatmonPageEditor.UserControls.PageNodeProperties mPageNodeProperties;
        private SatmonPageEditor.Controllers.PageTreeController mController;

        public PageTreeUserControl PageTree
        {
            get { return mPageTree; }
        }
        public SelectionManager SelectionManager
        {
            get { return mSelectionManager; }
        }
        public SatmonPageEditor.UserControls.PageTreeProperties PageProperties
        {
            get { return mPageProperties; }
        }
        public SatmonPageEditor.UserControls.DirNodeProperties DirNodeProperties
        {
            get { return mDirNodeProperties; }
        }
        public SatmonPageEditor.UserControls.PageNodeProperties PageNodeProperties
        {
            get { return mPageNodeProperties; }
        }
        public SatmonPageEditor.Controllers.PageTreeController Controller
        {
            get { return mController; }
        }

        /// <summary>
        /// Lazy and unsynchronised, so it is meant for the UI thread only. The first call builds
        /// every component listed in the constructor.
        /// </summary>
        public static ViewManager GetManager()
        {
            if (mManager == null)
            {
                mManager = new ViewManager();
            }
            return mManager;
        }

        /// <summary>
        /// mManager is set only after this constructor returns. A component that called
        /// GetManager() from its own constructor would start a second ViewManager, so these
        /// components only use it later.
        /// </summary>
        private ViewManager()
        {
            mPageTree = new PageTreeUserControl();
            mSelectionManager = SelectionManager.Instance;
            mPageProperties = SatmonPageEditor.UserControls.PageTreeProperties.Instance;
            mDirNodeProperties = SatmonPageEditor.UserControls.DirNodeProperties.Instance;
            mPageNodeProperties = SatmonPageEditor.UserControls.PageNodeProperties.Instance;
            mController = SatmonPageEditor.Controllers.PageTreeController.Instance;
        }
    }
}
