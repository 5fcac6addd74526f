using System.Windows;
using SatmonPageEditor.Models;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Views.Alphanumeric;

namespace SatmonPageEditor.Commands.Alphanumeric
{
    /// <summary>
    /// Command for deleting an item for an alphanumeric page.
    /// </summary>
    class DeleteItemCommand : ICommand
    {
        readonly CanvasManager mCanvasManager;
        readonly FrameworkElement mItem;
        readonly Page mPage;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the manager, page, and item.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="page"></param>
        /// <param name="item"></param>
        public DeleteItemCommand(CanvasManager manager, Page page, FrameworkElement item)
        {
            mCanvasManager = manager;
            mItem = item;
            mPage = page;
        }

        /// <summary>
        /// Executes a delete item command.
        /// </summary>
        public void Execute()
        {
            mCanvasManager.RemoveItem(mItem);
            mPage.RemoveChild((ModelBase)mItem.Tag);
        }

        /// <summary>
        /// Undoes a delete item command.
        /// </summary>
        public void Undo()
        {
            if (mItem.Tag is AlphaBase)
            {
                AlphaBase alphaBase = (AlphaBase)mItem.Tag;
                // A text item is restored from its stored 1-based column and row, converted to the
                // grid's 0-based cells.
                mCanvasManager.AddItemAtColumnRow(mItem, alphaBase.Col - 1, alphaBase.Row - 1);
            }
            else
            {
                // Any Tag that is not an AlphaBase is treated as a Line; its stored grid units are
                // scaled back to pixels.
                Line line = (Line)mItem.Tag;
                mCanvasManager.AddItem(mItem, line.X1 * mCanvasManager.GridWidth, line.Y1 * mCanvasManager.GridHeight);
            }

            mPage.AddChild((ModelBase)mItem.Tag);
        }
    }
}
