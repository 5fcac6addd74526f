/*
 * Snaps an item on the alphanumeric canvas to a grid cell and can undo the move. Execute saves the
 * current row and column of the AlphaBase in the item's Tag. On its first run it works out a
 * 1-based target cell from the item's left and top. It then writes that cell to the model and
 * moves the item to the cell's corner. Undo writes the saved cell back and moves the item there.
 */
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Views.Alphanumeric;
using System.Windows;

namespace SatmonPageEditor.Commands.Alphanumeric {
    public class MoveItemCommand : ICommand {
        private CanvasManager mCanvasManager;
        private FrameworkElement mItem;
        private double mGridWidth;
        private double mGridHeight;
        private bool mCanExecute = true;
        /// <summary>
        /// int.MinValue means the target cell has not been worked out yet. Once it is set it stays,
        /// so running Execute again after Undo moves the item to the same cell.
        /// </summary>
        private int mCol = int.MinValue;
        private int mRow = int.MinValue;
        private int mPreviousRow = int.MinValue;
        private int mPreviousCol = int.MinValue;
        public MoveItemCommand(CanvasManager manager, FrameworkElement item, double gridWidth, double gridHeight) {
            mCanvasManager = manager;
            mItem = item;
            mGridWidth = gridWidth;
            mGridHeight = gridHeight;
        }
        public bool CanExecute {
            get {
                return mCanExecute;
            }
            set {
                mCanExecute = value;
            }
        }
        public void Execute() {
            AlphaBase alpha = mItem.Tag as AlphaBase;
            if (alpha != null) {
                mPreviousRow = alpha.Row;
                mPreviousCol = alpha.Col;
                double left = mCanvasManager.GetItemLeft(mItem);
                if (mCol == int.MinValue) {
                    mCol = mCanvasManager.GetColumn(left) +1;
                }
                double top = mCanvasManager.GetItemTop(mItem);
                if (mRow == int.MinValue) {
                    mRow = mCanvasManager.GetRow(top) + 1;
                }
                alpha.Col = mCol;
                alpha.Row = mRow;
                // Turns the 1-based cell back into pixels: column 3 with a grid width of 8 gives
                // left 8 × 2 = 16.
                mCanvasManager.SetItemLeft(mItem, mGridWidth * (mCol - 1));
                mCanvasManager.SetItemTop(mItem, mGridHeight * (mRow - 1));
            }
        }
        public void Undo() {
            AlphaBase alpha = mItem.Tag as AlphaBase;
            if (alpha != null) {
                alpha.Row = mPreviousRow;
                alpha.Col = mPreviousCol;
            }
            mCanvasManager.SetItemLeft(mItem, mGridWidth * (mPreviousCol - 1));
            mCanvasManager.SetItemTop(mItem, mGridHeight * (mPreviousRow -1 ));
            
        }
    }
}
