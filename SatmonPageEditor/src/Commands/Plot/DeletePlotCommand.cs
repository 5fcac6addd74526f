using SatmonPageEditor.Models.Plot;

namespace SatmonPageEditor.Commands.Plot
{

    /// <summary>
    /// Command for deleting a plot.
    /// </summary>
    class DeletePlotCommand : ICommand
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
        /// Constructor that takes in the plot.
        /// </summary>
        /// <param name="plot"></param>
        public DeletePlotCommand(PlotBase plot)
        {
            mPlot = plot;
            // The parent must be a plot Page, or the cast throws when the command is built.
            mPlotPage = (Page)mPlot.Parent;
            // The position is taken when the command is built, so undo restores the plot to its
            // original slot.
            mIndex = mPlotPage.IndexOfChild(mPlot);
        }

        /// <summary>
        /// Executes the command and removes the plot.
        /// </summary>
        public void Execute()
        {
            mPlotPage.RemoveChild(mPlot);
        }

        /// <summary>
        /// Undoes the command and inserts the plot again.
        /// </summary>
        public void Undo()
        {
            mPlotPage.InsertChild(mIndex, mPlot);
        }
    }
}
