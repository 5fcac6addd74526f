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
                // Any Tag that is not an AlphaBase is a Line; its bound end points already carry
                // its position, so the shape goes back at the origin.
                mCanvasManager.AddItem(mItem, 0, 0);
            }

            mPage.AddChild((ModelBase)mItem.Tag);
        }
    }
}
