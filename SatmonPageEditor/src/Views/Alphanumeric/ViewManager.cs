/*
 * Gives the alphanumeric editor one shared object that holds the canvas, canvas manager,
 * selection, the six property panes and the controller. The first read of Instance builds it, and
 * its constructor reads each component's own Instance once and keeps that reference. After that,
 * every getter returns the stored reference without building anything. Callers therefore always
 * reach the same set of components through ViewManager.Instance.
 */
namespace SatmonPageEditor.Views.Alphanumeric
{
    /// <summary>
    /// Process-wide access point to the alphanumeric editor's canvas, canvas manager, selection,
    /// property panes and controller. Members reach each other through here rather than holding
    /// direct references.
    /// </summary>
    public class ViewManager
    {
        /// <summary>
        /// The single shared instance; it stays null until Instance is first read.
        /// </summary>
        private static ViewManager mManager;

        /// <summary>
        /// These fields are set only in the constructor and never reassigned here, so each getter
        /// keeps returning the reference captured on first access.
        /// </summary>
        private DragCanvas mDragCanvas;
        private CanvasManager mCanvasManager;
        private SelectionManager mSelectionManager;
        private SatmonPageEditor.UserControls.ANDPageProperties mPageProperties;
        private SatmonPageEditor.UserControls.FixedAlphaProperties mFixedAlphaProperties;
        private SatmonPageEditor.UserControls.StaticAlphaProperties mStaticAlphaProperties;
        private SatmonPageEditor.UserControls.OutputAlphaProperties mOutputAlphaProperties;
        private SatmonPageEditor.UserControls.GraphicalLineProperties mGraphicalLineProperties;
        private SatmonPageEditor.UserControls.StateIndicatorProperties mStateIndicatorProperties;
        private SatmonPageEditor.Controllers.ANDController mController;

        public DragCanvas DragCanvas
        {
            get { return mDragCanvas; }
        }
        public CanvasManager CanvasManager
        {
            get { return mCanvasManager; }
        }
        public SelectionManager SelectionManager
        {
            get { return mSelectionManager; }
        }
        public SatmonPageEditor.UserControls.ANDPageProperties PageProperties
        {
            get { return mPageProperties; }
        }
        public SatmonPageEditor.UserControls.FixedAlphaProperties FixedAlphaProperties
        {
            get { return mFixedAlphaProperties; }
        }
        public SatmonPageEditor.UserControls.StaticAlphaProperties StaticAlphaProperties
        {
            get { return mStaticAlphaProperties; }
        }
        public SatmonPageEditor.UserControls.OutputAlphaProperties OutputAlphaProperties
        {
            get { return mOutputAlphaProperties; }
        }
        public SatmonPageEditor.UserControls.GraphicalLineProperties GraphicalLineProperties
        {
            get { return mGraphicalLineProperties; }
        }
        public SatmonPageEditor.UserControls.StateIndicatorProperties StateIndicatorProperties
        {
            get { return mStateIndicatorProperties; }
        }
        public SatmonPageEditor.Controllers.ANDController Controller
        {
            get { return mController; }
        }

        /// <summary>
        /// The null check and the assignment are not synchronised, so two threads reading Instance
        /// at the same time could each build a ViewManager; use it from the UI thread only.
        /// </summary>
        public static ViewManager Instance
        {
            get
            {
                if (mManager == null)
                {
                    // mManager is set only after the constructor returns, so a component that
                    // reads ViewManager.Instance in its own constructor would start a second
                    // ViewManager.
                    mManager = new ViewManager();
                }
                return mManager;
            }
        }

        private ViewManager()
        {
            // The components are fetched in this order, so on first access any of them that are
            // created lazily are built in this sequence.
            mDragCanvas = DragCanvas.Instance;
            mCanvasManager = CanvasManager.Instance;
            mSelectionManager = SelectionManager.Instance;
            mPageProperties = SatmonPageEditor.UserControls.ANDPageProperties.Instance;
            mFixedAlphaProperties = SatmonPageEditor.UserControls.FixedAlphaProperties.Instance;
            mStaticAlphaProperties = SatmonPageEditor.UserControls.StaticAlphaProperties.Instance;
            mOutputAlphaProperties = SatmonPageEditor.UserControls.OutputAlphaProperties.Instance;
            mGraphicalLineProperties = SatmonPageEditor.UserControls.GraphicalLineProperties.Instance;
            mStateIndicatorProperties = SatmonPageEditor.UserControls.StateIndicatorProperties.Instance;
            mController = SatmonPageEditor.Controllers.ANDController.Instance;
        }
    }
}
