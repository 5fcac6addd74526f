using SatmonPageEditor.Models.Plot;

namespace SatmonPageEditor.Commands.Plot
{
    /// <summary>
    /// Command for adding a plot line.
    /// </summary>
    class AddPlotLineCommand : ICommand
    {
        readonly PlotBase mPlot;
        readonly PlotLineBase mPlotLine;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the plot line and the plot.
        /// </summary>
        /// <param name="plotLine"></param>
        /// <param name="plot"></param>
        public AddPlotLineCommand(PlotLineBase plotLine, PlotBase plot)
        {
            mPlotLine = plotLine;
            mPlot = plot;
        }

        /// <summary>
        /// Executes a command and adds the plot line.
        /// </summary>
        public void Execute()
        {
            // The line is appended at the end; undo removes it by reference.
            mPlot.AddChild(mPlotLine);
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
