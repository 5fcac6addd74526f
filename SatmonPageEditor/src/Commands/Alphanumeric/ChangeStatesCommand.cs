using System.Collections.Generic;
using SatmonPageEditor.Models.Alphanumeric;

namespace SatmonPageEditor.Commands.Alphanumeric
{
    /// <summary>
    /// A command for changing the list of states. The source list of states is cloned.
    /// </summary>
    class ChangeStatesCommand : ICommand
    {
        readonly StateIndicator mTarget;

        List<State> mValue;
        List<State> mPreviousValue;

        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        /// <summary>
        /// Constructor that takes in the target and value.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public ChangeStatesCommand(StateIndicator target, List<State> value)
        {
            mTarget = target;
            List<State> targetState = new List<State>();

            // Copies are made so that later edits to the caller's State objects cannot change what
            // this command applies.
            foreach (State state in value)
            {
                State newState = new State(){ Expression = state.Expression, Color = state.Color };
                targetState.Add(newState);
            }

            mValue = targetState;
        }

        /// <summary>
        /// Called to execute this command.
        /// </summary>
        public void Execute()
        {
            // The current states are copied before being replaced, so undo restores their contents
            // even if the old objects are later edited.
            List<State> currentList = new List<State>();

            foreach (State state in mTarget.States)
            {
                State newState = new State() { Expression = state.Expression, Color = state.Color };
                currentList.Add(newState);
            }

            mPreviousValue = currentList;
            mTarget.States = mValue;
        }

        /// <summary>
        /// Called to undo this command.
        /// </summary>
        public void Undo()
        {
            mTarget.States = mPreviousValue;
        }
    }
}
