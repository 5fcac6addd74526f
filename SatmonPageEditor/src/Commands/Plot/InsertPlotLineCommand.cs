using SatmonPageEditor.Models.Plot;

namespace SatmonPageEditor.Commands.Plot
{
    /// <summary>
    /// Command for inserting a plot line.
    /// </summary>
    class InsertPlotLineCommand : ICommand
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
        /// Constructor that takes in the plot line, plot, and index.
        /// </summary>
        /// <param name="plotLine"></param>
        /// <param name="plot"></param>
        /// <param name="index"></param>
        public InsertPlotLineCommand(PlotLineBase plotLine, PlotBase plot, int index)
        {
            mPlotLine = plotLine;
            mPlot = plot;
            mIndex = index;
        }

        /// <summary>
        /// Executes a command and adds the plot line.
        /// </summary>
        public void Execute()
        {
            // The index is stored at construction, so it must still be in range when the command
            // is re-executed.
            mPlot.InsertChild(mIndex, mPlotLine);
        }

        /// <summary>
        /// Undoes a command and removes the plot line.
        /// </summary>
        public void Undo()
        {
            mPlot.RemoveChild(mPlotLine);
        }
    }
}
