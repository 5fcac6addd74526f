using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Views.Alphanumeric;

namespace SatmonPageEditor.Commands.Alphanumeric
{
    /// <summary>
    /// Command for changing the rows.
    /// </summary>
    public class ChangePageRowsCommand : ICommand
    {
        bool mCanExecute;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        readonly Page mANDPage;
        readonly int mRows;
        int mPreviousRows;

        readonly CanvasManager mCanvasManager;

        /// <summary>
        /// Constructor that takes in the manager, page and rows.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="page"></param>
        /// <param name="rows"></param>
        public ChangePageRowsCommand(CanvasManager manager, Page page, int rows)
        {
            mCanvasManager = manager;
            mANDPage = page;
            mRows = rows;
        }

        /// <summary>
        /// Executes this command.
        /// </summary>
        public void Execute()
        {
            // The old row count is saved on each execute, so undo restores whatever count was in
            // place then.
            mPreviousRows = mANDPage.Rows;
            // The page model and the canvas manager are both set, so their row counts never
            // diverge.
            mANDPage.Rows = mRows;
            mCanvasManager.Rows = mRows;
        }

        /// <summary>
        /// Undoes a command.
        /// </summary>
        public void Undo()
        {
            mANDPage.Rows = mPreviousRows;
            mCanvasManager.Rows = mPreviousRows;
        }
    }
}
