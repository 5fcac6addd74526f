/*
 * Collects the procedure editor's singletons behind one object created the first time Instance is
 * read: the drag wrap panel, the wrap panel manager, the selection manager, the page, text-only
 * and parameter property panels, and the procedure controller. DragWrapPanel, ProcWrapPanelManager
 * and SelectionManager reach each other and the controller through this object's getters at call
 * time rather than holding references of their own.
 */
namespace SatmonPageEditor.Views.Procedure
{
    public class ViewManager
    {
        /// <summary>
        /// Null until Instance is first read; afterwards it holds the single shared manager.
        /// </summary>
        private static ViewManager mManager;

        private DragWrapPanel mDragWrapPanel;
        private ProcWrapPanelManager mWrapPanelManager;
        private SelectionManager mSelectionManager;
        private SatmonPageEditor.UserControls.ProcPageProperties mPageProperties;
        private SatmonPageEditor.UserControls.ProcTextOnlyProperties mProcTextOnlyProperties;
        private SatmonPageEditor.UserControls.ProcParamProperties mProcParamProperties;
        private SatmonPageEditor.Controllers.ProcController mController;

        public DragWrapPanel DragWrapPanel
        {
            get { return mDragWrapPanel; }
        }
        public ProcWrapPanelManager WrapPanelManager
        {
            get { return mWrapPanelManager; }
        }
        public SelectionManager SelectionManager
        {
            get { return mSelectionManager; }
        }
        public SatmonPageEditor.UserControls.ProcPageProperties PageProperties
        {
            get { return mPageProperties; }
        }
        public SatmonPageEditor.UserControls.ProcTextOnlyProperties ProcTextOnlyProperties
        {
            get { return mProcTextOnlyProperties; }
        }
        public SatmonPageEditor.UserControls.ProcParamProperties ProcParamProperties
        {
            get { return mProcParamProperties; }
        }
        public SatmonPageEditor.Controllers.ProcController Controller
        {
            get { return mController; }
        }

        public static ViewManager Instance
        {
            get
            {
                if (mManager == null)
                {
                    mManager = new ViewManager();
                }
                return mManager;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to build it; each field is set once from the
        /// collaborator's own Instance and never reassigned.
        /// </summary>
        private ViewManager()
        {
            mDragWrapPanel = DragWrapPanel.Instance;
            mWrapPanelManager = ProcWrapPanelManager.Instance;
            mSelectionManager = SelectionManager.Instance;
            mPageProperties = SatmonPageEditor.UserControls.ProcPageProperties.Instance;
            mProcTextOnlyProperties = SatmonPageEditor.UserControls.ProcTextOnlyProperties.Instance;
            mProcParamProperties = SatmonPageEditor.UserControls.ProcParamProperties.Instance;
            mController = SatmonPageEditor.Controllers.ProcController.Instance;
        }
    }
}
