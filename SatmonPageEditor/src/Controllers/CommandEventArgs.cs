/*
 * Carries the command being run, undone or redone to the before- and after-execution handlers.
 */
using SatmonPageEditor.Commands;
using System;

namespace SatmonPageEditor.Controllers
{
    public class CommandEventArgs : EventArgs
    {
        readonly ICommand mCommand;

        public ICommand Command => mCommand;

        public CommandEventArgs(ICommand command)
        {
            mCommand = command;
        }
    }
}
