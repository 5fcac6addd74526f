using SatmonPageEditor.Models;
using SatmonPageEditor.Models.PageTree;

namespace SatmonPageEditor.Commands
{
    /// <summary>
    /// Command for inserting a node.
    /// </summary>
    class InsertNodeCommand : ICommand
    {
        readonly NodeBase mNode;
        readonly NodeBase mNewNode;
        readonly ModelBase mParent;
        readonly int mIndex;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructs this class.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="newNode"></param>
        public InsertNodeCommand(NodeBase node, NodeBase newNode)
        {
            mNode = node;
            mNewNode = newNode;

            // The parent and the index are captured when the command is built, so the new node
            // goes into the slot the existing node held then, pushing that node one place along.
            mParent = mNode.Parent;

            // A node with no parent makes both execute and undo do nothing.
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
                mParent.InsertChild(mIndex, mNewNode);
            }
        }

        /// <summary>
        /// Called from an undo stack.
        /// </summary>
        public void Undo()
        {
            if (mParent != null)
            {
                mParent.RemoveChild(mNewNode);
            }
        }
    }
}
