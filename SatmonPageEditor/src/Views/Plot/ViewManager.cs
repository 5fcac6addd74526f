/*
 * Gathers the plot editor's singletons behind one lazily created object: the page panel, the
 * selection manager, the page properties panel, the plot and plot-line property panels for time,
 * parametric and polar plots, and the plot controller. The first read of Instance runs the private
 * constructor, which reads each collaborator's own Instance once. After that the getters hand back
 * those stored references without looking them up again.
 */
namespace SatmonPageEditor.Views.Plot
{
    public class ViewManager
    {
        /// <summary>
        /// Holds the only ViewManager of this namespace; stays null until Instance is first read.
        /// </summary>
        private static ViewManager mManager;

        /// <summary>
        /// Each field from here on is filled once by the constructor and never reassigned, so it
        /// stays bound to whatever the collaborator's Instance returned at that moment.
        /// </summary>
        private PlotPagePanel mPlotPagePanel;
        private SelectionManager mSelectionManager;
        private SatmonPageEditor.UserControls.PlotPageProperties mPageProperties;
        private SatmonPageEditor.UserControls.TimePlotProperties mTimePlotProperties;
        private SatmonPageEditor.UserControls.TimePlotLineProperties mTimePlotLineProperties;
        private SatmonPageEditor.UserControls.ParametricPlotProperties mParametricPlotProperties;
        private SatmonPageEditor.UserControls.ParametricPlotLineProperties mParametricPlotLineProperties;
        private SatmonPageEditor.UserControls.PolarPlotProperties mPolarPlotProperties;
        private SatmonPageEditor.UserControls.PolarPlotLineProperties mPolarPlotLineProperties;
        private SatmonPageEditor.Controllers.PlotController mController;

        public PlotPagePanel PlotPagePanel
        {
            get { return mPlotPagePanel; }
        }
        public SelectionManager SelectionManager
        {
            get { return mSelectionManager; }
        }
        public SatmonPageEditor.UserControls.PlotPageProperties PageProperties
        {
            get { return mPageProperties; }
        }
        public SatmonPageEditor.UserControls.TimePlotProperties TimePlotProperties
        {
            get { return mTimePlotProperties; }
        }
        public SatmonPageEditor.UserControls.TimePlotLineProperties TimePlotLineProperties
        {
            get { return mTimePlotLineProperties; }
        }
        public SatmonPageEditor.UserControls.ParametricPlotProperties ParametricPlotProperties
        {
            get { return mParametricPlotProperties; }
        }
        public SatmonPageEditor.UserControls.ParametricPlotLineProperties ParametricPlotLineProperties
        {
            get { return mParametricPlotLineProperties; }
        }
        public SatmonPageEditor.UserControls.PolarPlotProperties PolarPlotProperties
        {
            get { return mPolarPlotProperties; }
        }
        public SatmonPageEditor.UserControls.PolarPlotLineProperties PolarPlotLineProperties
        {
            get { return mPolarPlotLineProperties; }
        }
        public SatmonPageEditor.Controllers.PlotController Controller
        {
            get { return mController; }
        }

        /// <summary>
        /// Creates the manager on the first call when the field is still null; every later call
        /// returns that same object.
        /// </summary>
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
        /// Private, so Instance is the only way to obtain a manager. Because the collaborators are
        /// read here, each singleton is looked up exactly once, at the moment the first caller
        /// touches ViewManager.Instance.
        /// </summary>
        private ViewManager()
        {
            mPlotPagePanel = PlotPagePanel.Instance;
            mSelectionManager = SelectionManager.Instance;
            mPageProperties = SatmonPageEditor.UserControls.PlotPageProperties.Instance;
            mTimePlotProperties = SatmonPageEditor.UserControls.TimePlotProperties.Instance;
            mTimePlotLineProperties = SatmonPageEditor.UserControls.TimePlotLineProperties.Instance;
            mParametricPlotProperties = SatmonPageEditor.UserControls.ParametricPlotProperties.Instance;
            mParametricPlotLineProperties = SatmonPageEditor.UserControls.ParametricPlotLineProperties.Instance;
            mPolarPlotProperties = SatmonPageEditor.UserControls.PolarPlotProperties.Instance;
            mPolarPlotLineProperties = SatmonPageEditor.UserControls.PolarPlotLineProperties.Instance;
            mController = SatmonPageEditor.Controllers.PlotController.Instance;
        }
    }
}
