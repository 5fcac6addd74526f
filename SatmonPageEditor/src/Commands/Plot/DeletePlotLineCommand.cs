using SatmonPageEditor.Models.Plot;

namespace SatmonPageEditor.Commands.Plot
{
    /// <summary>
    /// Command for deleting a plot line.
    /// </summary>
    class DeletePlotLineCommand : ICommand
    {
        readonly PlotBase mPlot;
        readonly PlotLineBase mPlotLine;
        readonly int mIndex;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the plot line.
        /// </summary>
        /// <param name="plotLine"></param>
        public DeletePlotLineCommand(PlotLineBase plotLine)
        {
            mPlotLine = plotLine;
            // The parent must be a PlotBase, and the line must already be attached to it, or
            // construction fails.
            mPlot = (PlotBase)mPlotLine.Parent;
            mIndex = mPlot.IndexOfChild(mPlotLine);
        }

        /// <summary>
        /// Executes a command and removes the plot line.
        /// </summary>
        public void Execute()
        {
            mPlot.RemoveChild(mPlotLine);
        }

        /// <summary>
        /// Undoes this command and inserts the plot line again.
        /// </summary>
        public void Undo()
        {
            mPlot.InsertChild(mIndex, mPlotLine);
        }
    }
}
