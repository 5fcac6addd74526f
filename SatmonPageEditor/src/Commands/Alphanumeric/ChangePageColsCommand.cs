using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Views.Alphanumeric;

namespace SatmonPageEditor.Commands.Alphanumeric
{
    /// <summary>
    /// Command for changing the columns.
    /// </summary>
    public class ChangePageColsCommand : ICommand
    {
        /// <summary>
        /// Starts false, as in the rows and title commands.
        /// </summary>
        bool mCanExecute;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        readonly Page mANDPage;
        readonly int mCols;
        int mPreviousCols;
        readonly CanvasManager mCanvasManager;

        /// <summary>
        /// Constructor that takes in the manager, page and columns.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="page"></param>
        /// <param name="cols"></param>
        public ChangePageColsCommand(CanvasManager manager, Page page, int cols)
        {
            mCanvasManager = manager;
            mANDPage = page;
            mCols = cols;
        }

        /// <summary>
        /// Executes this command.
        /// </summary>
        public void Execute()
        {
            // The old column count is saved on each execute, and the page and the canvas are kept
            // in step.
            mPreviousCols = mANDPage.Cols;
            mANDPage.Cols = mCols;
            mCanvasManager.Cols = mCols;
        }

        /// <summary>
        /// Undoes a command.
        /// </summary>
        public void Undo()
        {
            mANDPage.Cols = mPreviousCols;
            mCanvasManager.Cols = mPreviousCols;
        }
    }
}
