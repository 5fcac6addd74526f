using System.Collections.Generic;

namespace SatmonPageEditor.Commands
{
    /// <summary>
    /// Macro command that is composed of other commands.
    /// </summary>
    public class MacroCommand : ICommand
    {
        bool mCanExecute = true;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        List<ICommand> mCommands = new List<ICommand>();

        /// <summary>
        /// Constructor taking in a list of commands.
        /// </summary>
        /// <param name="commands"></param>
        public MacroCommand(List<ICommand> commands)
        {
            // The caller's list is kept by reference, so later changes to that list change what
            // the macro runs.
            mCommands = commands;
        }

        /// <summary>
        /// Executes the macro.
        /// </summary>
        public void Execute()
        {
            foreach (ICommand command in mCommands)
            {
                command.Execute();
            }
        }

        /// <summary>
        /// Undos the macro.
        /// </summary>
        public void Undo()
        {
            // Steps are undone in reverse order, so each undo sees the state its own execute left
            // behind.
            for (int i = mCommands.Count - 1; i >= 0; i--)
            {
                mCommands[i].Undo();
            }
        }
    }
}
