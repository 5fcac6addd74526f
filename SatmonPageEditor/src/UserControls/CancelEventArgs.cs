namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Arguments of the Validating events of MyTextBox and MyComboBox. A handler that refuses the
    /// new value sets Cancel and says why in Reason, which the control shows to the user.
    /// </summary>
    /// <remarks>
    /// Kept in this namespace: in SatmonPageEditor.Views it would clash with
    /// System.ComponentModel.CancelEventArgs in MainWindow.OnClosing.
    /// </remarks>
    public class CancelEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>Why the value was refused; shown to the user when Cancel is set.</summary>
        public string Reason { get; set; }
    }
}
