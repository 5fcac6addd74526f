using SatmonPageEditor.Models;
using SatmonPageEditor.Models.PageTree;

namespace SatmonPageEditor.Commands
{
    /// <summary>
    /// Command for deleting a node.
    /// </summary>
    class DeleteNodeCommand : ICommand
    {
        readonly NodeBase mNode;
        readonly ModelBase mParent;
        readonly int mIndex;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in a node.
        /// </summary>
        /// <param name="node"></param>
        public DeleteNodeCommand(NodeBase node)
        {
            mNode = node;

            // The position is read before removal so that undo can put the node back in the same
            // place among its siblings.
            mParent = node.Parent;

            // A root node with no parent cannot be deleted; both steps then do nothing.
            if (mParent != null)
            {
                mIndex = mParent.IndexOfChild(mNode);
            }
        }

        /// <summary>
        /// Called from an undo stack.
        /// </summary>
        public void Execute()
        {
            if (mParent != null)
            {
                mParent.RemoveChild(mNode);
            }
        }

        /// <summary>
        /// Called from an undo stack.
        /// </summary>
        public void Undo()
        {
            if (mParent != null)
            {
                mParent.InsertChild(mIndex, mNode);
            }
        }
    }
}
