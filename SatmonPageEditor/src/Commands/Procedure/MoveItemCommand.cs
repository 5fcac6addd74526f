/*
 * Moves an element within a procedure page's wrap panel, with undo, and keeps the page model's
 * child list in step. The first Execute takes the element's current panel index as the target.
 * Every Execute records the model index to return to, then removes the element and its ProcBase
 * and reinserts both at the target. Both lists use the same index, so they must hold items in the
 * same order; elements without a ProcBase Tag are ignored.
 */
using System.Windows;
using SatmonPageEditor.Models.Procedure;
using SatmonPageEditor.Views.Procedure;
using P = SatmonPageEditor.Models.Procedure;

namespace SatmonPageEditor.Commands.Procedure
{
    /// <summary>
    /// Command for moving an item for a procedure page.
    /// </summary>
    public class MoveItemCommand : ICommand
    {
        readonly P.Page mProcPage;
        readonly IWrapPanelManager mWrapPanelManager;
        readonly FrameworkElement mItem;
        bool mCanExecute = true;
        /// <summary>
        /// int.MinValue means the index has not been taken yet; the target is fixed on the first
        /// Execute, so a redo returns to the same place.
        /// </summary>
        int mIndex = int.MinValue;
        int mPreviousIndex = int.MinValue;

        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the procedure page, wrap panel manager, and item.
        /// </summary>
        /// <param name="procPage"></param>
        /// <param name="manager"></param>
        /// <param name="item"></param>
        public MoveItemCommand(P.Page procPage, IWrapPanelManager manager, FrameworkElement item)
        {
            mProcPage = procPage;
            mWrapPanelManager = manager;
            mItem = item;
        }

        /// <summary>
        /// Executes a move item command.
        /// </summary>
        public void Execute()
        {
            ProcBase procBase = mItem.Tag as ProcBase;

            if (procBase != null)
            {
                // This is read from the model, not the panel, and again on every Execute, so Undo
                // returns to where the item stood just before this run.
                mPreviousIndex = mProcPage.IndexOfChild(procBase);

                int index = mWrapPanelManager.GetItemIndex(mItem);

                if (mIndex == int.MinValue)
                {
                    mIndex = index;
                }

                mWrapPanelManager.RemoveItem(mItem);
                mProcPage.RemoveChild(procBase);

                // The count is checked after the removal; e.g. with 4 elements and a target of 3,
                // 3 remain, so the item is appended and again sits at index 3.
                if (mIndex < mWrapPanelManager.Elements.Count)
                {
                    mWrapPanelManager.InsertItem(mIndex, mItem);
                    mProcPage.InsertChild(mIndex, procBase);
                }
                else
                {
                    mWrapPanelManager.AddItem(mItem);
                    mProcPage.AddChild(procBase);
                }
            }
        }

        /// <summary>
        /// Undoes a command.
        /// </summary>
        public void Undo()
        {
            ProcBase procBase = mItem.Tag as ProcBase;

            if (procBase != null)
            {
                mWrapPanelManager.RemoveItem(mItem);
                mProcPage.RemoveChild(procBase);

                // The way back follows the same rule: an index at or past the remaining count
                // appends.
                if (mPreviousIndex < mWrapPanelManager.Elements.Count)
                {
                    mWrapPanelManager.InsertItem(mPreviousIndex, mItem);
                    mProcPage.InsertChild(mPreviousIndex, procBase);
                }
                else
                {
                    mWrapPanelManager.AddItem(mItem);
                    mProcPage.AddChild(procBase);
                }
            }
        }
    }
}
