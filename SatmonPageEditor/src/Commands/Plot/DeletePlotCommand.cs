using SatmonPageEditor.Models.Plot;

namespace SatmonPageEditor.Commands.Plot
{

    /// <summary>
    /// Command for deleting a plot.
    /// </summary>
    class DeletePlotCommand : ICommand
    {
        readonly Page mPlotPage;
        readonly PlotBase mTimePlot;
        readonly int mIndex;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the time plot.
        /// </summary>
        /// <param name="timePlot"></param>
        public DeletePlotCommand(PlotBase timePlot)
        {
            mTimePlot = timePlot;
            // The parent must be a plot Page, or the cast throws when the command is built.
            mPlotPage = (Page)mTimePlot.Parent;
            // The position is taken when the command is built, so undo restores the plot to its
            // original slot.
            mIndex = mPlotPage.IndexOfChild(mTimePlot);
        }

        /// <summary>
        /// Executes the command and removes the time plot.
        /// </summary>
        public void Execute()
        {
            mPlotPage.RemoveChild(mTimePlot);
        }

        /// <summary>
        /// Undoes the command and inserts the time plot again.
        /// </summary>
        public void Undo()
        {
            mPlotPage.InsertChild(mIndex, mTimePlot);
        }
    }
}
