using System.Windows;
using SatmonPageEditor.Models.Procedure;
using SatmonPageEditor.Views.Procedure;
using P = SatmonPageEditor.Models.Procedure;

namespace SatmonPageEditor.Commands.Procedure
{
    /// <summary>
    /// Command for deleting an item from a procedure page.
    /// </summary>
    class DeleteItemCommand : ICommand
    {
        readonly P.Page mProcPage;
        readonly IWrapPanelManager mWrapPanelManager;
        readonly FrameworkElement mItem;
        bool mCanExecute = true;
        /// <summary>
        /// int.MinValue marks an index that has not yet been recorded; only the first execute
        /// stores it, so a redo keeps the original slot.
        /// </summary>
        int mIndex = int.MinValue;

        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the procedure page, manager and item.
        /// </summary>
        /// <param name="procPage"></param>
        /// <param name="manager"></param>
        /// <param name="item"></param>
        public DeleteItemCommand(P.Page procPage, IWrapPanelManager manager, FrameworkElement item)
        {
            mProcPage = procPage;
            mWrapPanelManager = manager;
            mItem = item;
        }

        /// <summary>
        /// Executes this command.
        /// </summary>
        public void Execute()
        {
            // An element whose Tag is not a ProcBase is left alone by both execute and undo.
            ProcBase procBase = mItem.Tag as ProcBase;

            if (procBase != null)
            {
                int index = mWrapPanelManager.GetItemIndex(mItem);

                if (mIndex == int.MinValue)
                {
                    mIndex = index;
                }

                mWrapPanelManager.RemoveItem(mItem);
                mProcPage.RemoveChild(procBase);
            }
        }

        /// <summary>
        /// Undoes the command.
        /// </summary>
        public void Undo()
        {
            ProcBase procBase = mItem.Tag as ProcBase;

            if (procBase != null)
            {
                // The item is reinserted at the index it had before the first delete; the last
                // row's index is past the end, so it is appended.
                if (!mWrapPanelManager.InsertItem(mIndex, mItem))
                {
                    mWrapPanelManager.AddItem(mItem);
                }
                mProcPage.InsertChild(mIndex, procBase);
            }
        }
    }
}
