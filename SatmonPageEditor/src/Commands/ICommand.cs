namespace SatmonPageEditor.Commands {
    /// <summary>
    /// Undoable command; Undo is expected to reverse the effect of the last Execute.
    /// </summary>
    public interface ICommand {
        bool CanExecute {
            get;
            set;
        }
        void Execute();
        void Undo();
    }

    /// <summary>
    /// Interface for commands to update object's properties.
    /// </summary>
    public interface IUpdatePropertyCommand {
        string PropertyName { get; }
    }
}
