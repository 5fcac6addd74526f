using SatmonPageEditor.Models.Plot;

namespace SatmonPageEditor.Commands.Plot
{
    /// <summary>
    /// Command for adding a plot.
    /// </summary>
    class InsertPlotCommand : ICommand
    {
        readonly Page mPlotPage;
        readonly PlotBase mPlot;
        readonly int mIndex;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the plot, plot page, and index.
        /// </summary>
        /// <param name="plot"></param>
        /// <param name="plotPage"></param>
        /// <param name="index"></param>
        public InsertPlotCommand(PlotBase plot, Page plotPage, int index)
        {
            mPlot = plot;
            mPlotPage = plotPage;
            mIndex = index;
        }

        /// <summary>
        /// Executes the command and adds the plot.
        /// </summary>
        public void Execute()
        {
            // The index is used as given, so it must be valid for the page's child list at execute
            // time.
            mPlotPage.InsertChild(mIndex, mPlot);
        }

        /// <summary>
        /// Undoes the command and removes the plot.
        /// </summary>
        public void Undo()
        {
            mPlotPage.RemoveChild(mPlot);
        }
    }
}
