/*
 * Moves an alphanumeric page item by an offset, with undo. For an AlphaBase Tag, the item's
 * 1-based Col and Row become a canvas position, which is offset, snapped back to a cell, and
 * written to both the model and the element's Left/Top. For a Line Tag, all four end point
 * coordinates shift by the offset divided by the grid size, and the element is not positioned
 * here. Any other Tag is left unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Views.Alphanumeric;
using A = SatmonPageEditor.Models.Alphanumeric;

namespace SatmonPageEditor.Commands.Alphanumeric
{
    /// <summary>
    /// Command for moving a line or point.
    /// </summary>
    public class MoveLineCommand : ICommand
    {
        readonly CanvasManager mCanvasManager;
        readonly FrameworkElement mItem;
        /// <summary>
        /// The offsets are in canvas coordinates, the units GetColumn and GetRow take; Undo
        /// subtracts the same amounts that Execute adds.
        /// </summary>
        readonly double mXOffset;
        readonly double mYOffset;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the manager, item, and x and y offsets.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="item"></param>
        /// <param name="xOffset"></param>
        /// <param name="yOffset"></param>
        public MoveLineCommand(CanvasManager manager, FrameworkElement item, double xOffset, double yOffset)
        {
            mCanvasManager = manager;
            mItem = item;
            mXOffset = xOffset;
            mYOffset = yOffset;
        }

        /// <summary>
        /// Executes a move command.
        /// </summary>
        public void Execute()
        {
            if (mItem.Tag is A.AlphaBase)
            {
                A.AlphaBase alphaBase = (AlphaBase)mItem.Tag;

                // Col and Row are 1-based, so 1 is subtracted before asking for the cell's x or y;
                // e.g. Col 3 starts from the x of zero-based column 2.
                double x = mCanvasManager.GetXFromCol(alphaBase.Col - 1) + mXOffset;
                double y = mCanvasManager.GetYFromRow(alphaBase.Row - 1) + mYOffset;

                // The stored cell is whichever cell contains the offset point, written back
                // 1-based; GetX/GetY then place the element on that cell rather than at the raw
                // point.
                alphaBase.Col = mCanvasManager.GetColumn(x) + 1;
                alphaBase.Row = mCanvasManager.GetRow(y) + 1;

                mCanvasManager.SetItemLeft(mItem, mCanvasManager.GetX(x));
                mCanvasManager.SetItemTop(mItem, mCanvasManager.GetY(y));
            }
            else if (mItem.Tag is A.Line)
            {
                A.Line line = (A.Line)mItem.Tag;

                // Line end points are kept in grid units, so the offset is divided by the cell
                // size; e.g. an x offset of 30 with GridWidth 10 adds 3 to X1 and to X2.
                line.X1 = line.X1 + mXOffset / mCanvasManager.GridWidth;
                line.Y1 = line.Y1 + mYOffset / mCanvasManager.GridHeight;
                line.X2 = line.X2 + mXOffset / mCanvasManager.GridWidth;
                line.Y2 = line.Y2 + mYOffset / mCanvasManager.GridHeight;
            }
        }

        /// <summary>
        /// Undoes a move command.
        /// </summary>
        public void Undo()
        {
            if (mItem.Tag is A.AlphaBase)
            {
                A.AlphaBase alphaBase = (AlphaBase)mItem.Tag;

                // Undo starts from the item's current cell rather than a stored one, moves it back
                // by the same offset, and snaps again.
                double x = mCanvasManager.GetXFromCol(alphaBase.Col - 1) - mXOffset;
                double y = mCanvasManager.GetYFromRow(alphaBase.Row - 1) - mYOffset;

                alphaBase.Col = mCanvasManager.GetColumn(x) + 1;
                alphaBase.Row = mCanvasManager.GetRow(y) + 1;

                mCanvasManager.SetItemLeft(mItem, mCanvasManager.GetX(x));
                mCanvasManager.SetItemTop(mItem, mCanvasManager.GetY(y));
            }
            else if (mItem.Tag is A.Line)
            {
                A.Line line = (A.Line)mItem.Tag;

                line.X1 = line.X1 - mXOffset / mCanvasManager.GridWidth;
                line.Y1 = line.Y1 - mYOffset / mCanvasManager.GridHeight;
                line.X2 = line.X2 - mXOffset / mCanvasManager.GridWidth;
                line.Y2 = line.Y2 - mYOffset / mCanvasManager.GridHeight;
            }
        }
    }
}
