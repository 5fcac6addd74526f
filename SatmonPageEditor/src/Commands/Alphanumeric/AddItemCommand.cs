using System.Windows;
using SatmonPageEditor.Models;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Views.Alphanumeric;

namespace SatmonPageEditor.Commands.Alphanumeric
{
    /// <summary>
    /// Command for adding an item for an alphanumeric page.
    /// </summary>
    class AddItemCommand : ICommand
    {
        readonly CanvasManager mCanvasManager;
        readonly FrameworkElement mItem;
        readonly Page mPage;
        readonly double mX;
        readonly double mY;
        bool mCanExecute = true;

        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the manager, page, item and coordinates.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="page"></param>
        /// <param name="item"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public AddItemCommand(CanvasManager manager, Page page, FrameworkElement item, double x, double y)
        {
            mCanvasManager = manager;
            mItem = item;
            mPage = page;
            mX = x;
            mY = y;
        }

        /// <summary>
        /// Executes an add item command.
        /// </summary>
        public void Execute()
        {
            double modifiedX = mX;
            double modifiedY = mY;

            if (mItem.Tag is AlphaBase)
            {
                AlphaBase alphaBase = (AlphaBase)mItem.Tag;

                // Only text items snap to the grid, storing a 1-based column and row; other items
                // keep the raw coordinates.
                alphaBase.Col = mCanvasManager.GetColumn(mX) + 1;
                alphaBase.Row = mCanvasManager.GetRow(mY) + 1;

                modifiedX = mCanvasManager.GetX(mX);
                modifiedY = mCanvasManager.GetY(mY);
            }

            mCanvasManager.AddItem(mItem, modifiedX, modifiedY);
            // The Tag must be the item's model, since it is added to the page as a ModelBase.
            mPage.AddChild((ModelBase)mItem.Tag);
        }

        /// <summary>
        /// Undoes an added item command.
        /// </summary>
        public void Undo()
        {
            mCanvasManager.RemoveItem(mItem);
            mPage.RemoveChild((ModelBase)mItem.Tag);
        }
    }
}
