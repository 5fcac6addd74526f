using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

using SatmonPageEditor.Commands;
using ICommand = SatmonPageEditor.Commands.ICommand;

namespace SatmonPageEditor.Controllers
{
    /// <summary>
    /// Base class of the controller class
    /// </summary>
    public abstract class ControllerBase
    {
        /// <summary>
        /// Define the event before command is executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void BeforeCommandExecutedHandler(object sender, CommandEventArgs e);

        /// <summary>
        /// Define the event after command is executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void AfterCommandExecutedHandler(object sender, CommandEventArgs e);

        /// <summary>
        /// Store the current command index
        /// </summary>
        protected int mCurrentCommandIndex;
        /// <summary>
        /// Store the command history
        /// </summary>
        protected List<ICommand> mCommands = new List<ICommand>();
        /// <summary>
        /// The instance of the main window
        /// </summary>
        protected MainWindow mMainWindow;
        /// <summary>
        /// Color converter
        /// </summary>
        protected static ColorConverter mColorConverter = new ColorConverter();
        /// <summary>
        /// Store the information about whether an undo or redo operation is in progress
        /// </summary>
        protected static bool mUndoOrRedoInProgress = false;

        /// <summary>
        /// Get an instance of the main window
        /// </summary>
        public MainWindow MainWindow
        {
            get
            {
                if (mMainWindow == null)
                {
                    mMainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
                }
                return mMainWindow;
            }
        }

        /// <summary>
        /// Define the write-only property to set a command
        /// </summary>
        public ICommand Command
        {
            set
            {
                // Setting a command drops every entry from the current index onward, so any redo
                // history is lost once a new edit is recorded. The command is only stored here;
                // ExecuteCommand must be called afterwards to run it.
                mCommands.RemoveRange(mCurrentCommandIndex, mCommands.Count - mCurrentCommandIndex);
                mCommands.Add(value);
            }
        }

        /// <summary>
        /// Get information about whether an undo or reto operation is in progress
        /// </summary>
        public static bool UndoOrRedoInProgress { get => mUndoOrRedoInProgress; }

        /// <summary>
        /// Execute the current command
        /// </summary>
        public virtual void ExecuteCommand()
        {
            // Check if the current position is at the end
            if (mCommands.Count > mCurrentCommandIndex)
            {
                // The command at the current index is the one that has been recorded but not yet
                // run. A command only counts as done once the index moves past it.
                ICommand command = mCommands[mCurrentCommandIndex];
                // When the BeforeCommandExecuted event has a handler, call it
                if (BeforeCommandExecuted != null)
                {
                    BeforeCommandExecuted(this, new CommandEventArgs(command));
                }
                // The index is advanced only after Execute returns, so a command that throws stays
                // pending and is not counted as done.
                command.Execute();
                // When the AfterCommandExecuted event has a handler, call it
                if (AfterCommandExecuted != null)
                {
                    AfterCommandExecuted(this, new CommandEventArgs(command));
                }
                mCurrentCommandIndex++;
                // Check if the current position is at the end
                if(mCurrentCommandIndex == mCommands.Count)
                {
                    // Disable redo function
                    MainWindow.RedoExecute = false;
                }
                // Enable undo function
                MainWindow.UndoExecute = true;
                // Set the status of the page modified
                MainWindow.PageModified = true;
            }
            // Raise CanExecuteChanged event
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Undo the current command
        /// </summary>
        public virtual void UndoCommand()
        {
            // Check if the current position is the beginning
            if (mCurrentCommandIndex > 0)
            {
                // The index is decremented before the lookup, so it points at the last executed
                // command. After the undo it marks where a redo would resume.
                mCurrentCommandIndex--;
                // This flag stays set while the Before and After handlers and Undo run. If Undo
                // throws, the flag is never cleared, because no try or finally surrounds it.
                mUndoOrRedoInProgress = true;

                ICommand command = mCommands[mCurrentCommandIndex];
                // When the BeforeCommandExecuted event has a handler, call it
                if (BeforeCommandExecuted != null)
                {
                    BeforeCommandExecuted(this, new CommandEventArgs(command));
                }
                // Handlers get the same Before and After events for an undo as for an execute.
                // They can tell the two apart only through UndoOrRedoInProgress.
                command.Undo();
                // When the AfterCommandExecuted event has a handler, call it
                if (AfterCommandExecuted != null)
                {
                    AfterCommandExecuted(this, new CommandEventArgs(command));
                }

                // The flag is static and is shared by every controller, so an undo in one
                // controller is visible to all of them.
                mUndoOrRedoInProgress = false;

                // Check if the current position is the beginning
                if(mCurrentCommandIndex == 0)
                {
                    // Disable undo function
                    MainWindow.UndoExecute = false;
                }
                // Enable redo function
                MainWindow.RedoExecute = true;
                // Set the status of the page modified
                MainWindow.PageModified = true;
            }

            // Raise CanExecuteChanged event
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Redo the current command
        /// </summary>
        public virtual void RedoCommand()
        {
            // Check if the current position is at the end
            if(mCommands.Count > mCurrentCommandIndex)
            {
                // Redo replays the command at the current index, which is the one the last undo
                // stepped back over. It differs from ExecuteCommand only in raising the
                // in-progress flag.
                mUndoOrRedoInProgress = true;
                ICommand command = mCommands[mCurrentCommandIndex];
                // When the BeforeCommandExecuted event has a handler, call it
                if(BeforeCommandExecuted != null)
                {
                    BeforeCommandExecuted(this, new CommandEventArgs(command));
                }
                command.Execute();
                // When the AfterCommandExecuted event has a handler, call it
                if(AfterCommandExecuted != null)
                {
                    AfterCommandExecuted(this, new CommandEventArgs(command));
                }
                mUndoOrRedoInProgress = false;
                mCurrentCommandIndex++;
                // Check if the current position is at the end
                if(mCurrentCommandIndex == mCommands.Count)
                {
                    // Disable redo function
                    MainWindow.RedoExecute = false;
                }
                // Enable undo function
                MainWindow.UndoExecute = true;
                // Set the status of the page modified
                MainWindow.PageModified = true;
            }
            // Raise CanExecuteChanged event
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Clear the command history
        /// </summary>
        public virtual void ClearCommandHistory()
        {
            // This resets the list and the index only. The main window's undo, redo and modified
            // states are left as they were.
            mCommands.Clear();
            // The index can only move between 0 and the count of commands. Resetting both together
            // keeps that range valid for a later Execute, Undo or Redo.
            mCurrentCommandIndex = 0;
        }

        /// <summary>
        /// Define the event
        /// </summary>
        public event BeforeCommandExecutedHandler BeforeCommandExecuted;
        /// <summary>
        /// Define the event
        /// </summary>
        public event AfterCommandExecutedHandler AfterCommandExecuted;

        /// <summary>
        /// Create the view of page
        /// </summary>
        /// <param name="page"></param>
        public abstract void CreateView(Models.PageBase page);
    }
}
