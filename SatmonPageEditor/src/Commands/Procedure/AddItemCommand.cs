using System.Windows.Controls;
using SatmonPageEditor.Models.Procedure;
using SatmonPageEditor.Views.Procedure;
using P = SatmonPageEditor.Models.Procedure;

namespace SatmonPageEditor.Commands.Procedure
{
    /// <summary>
    /// Command for adding/inserting an item for a procedure page.
    /// </summary>
    class AddItemCommand : ICommand
    {
        readonly IWrapPanelManager mWrapPanelManager;
        readonly ContentControl mItem;
        readonly P.Page mPage;
        readonly int mIndex;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the manager, page, item and index.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="page"></param>
        /// <param name="item"></param>
        /// <param name="index"></param>
        public AddItemCommand(IWrapPanelManager manager, P.Page page, ContentControl item, int index)
        {
            mWrapPanelManager = manager;
            mItem = item;
            mPage = page;
            mIndex = index;
        }

        /// <summary>
        /// Executes an add item / insert item command.
        /// </summary>
        public void Execute()
        {
            ProcBase procBase = (ProcBase)mItem.Tag;

            // A negative index means the item is appended at the end rather than inserted; the
            // view and the page model are updated in the same order so their positions stay
            // aligned.
            if (mIndex >= 0)
            {
                mWrapPanelManager.InsertItem(mIndex, mItem);
                mPage.InsertChild(mIndex, procBase);
            }
            else
            {
                mWrapPanelManager.AddItem(mItem);
                mPage.AddChild(procBase);
            }
        }

        /// <summary>
        /// Undoes a command.
        /// </summary>
        public void Undo()
        {
            // Undo removes the item by reference, so it does not matter where it ended up.
            mWrapPanelManager.RemoveItem(mItem);
            mPage.RemoveChild((ProcBase)mItem.Tag);
        }
    }
}
