using System;
using System.Windows;
using System.Windows.Controls;

namespace SatmonPageEditor.Views
{
    /// <summary>
    /// ComboBox that checks each new selection. Validating lets the owner refuse it: the reason is
    /// shown and UpdateBinding asks the owner to show the model value again. An accepted selection
    /// raises Validated, where the owner commits it.
    /// </summary>
    public class MyComboBox : ComboBox
    {
        #region Events
        /// <summary>raised on a selection change; set Cancel and Reason to refuse it</summary>
        public event EventHandler<SatmonPageEditor.UserControls.CancelEventArgs> Validating;
        /// <summary>raised on a selection change that was not refused</summary>
        public event EventHandler Validated;
        /// <summary>raised after a refused selection so the owner restores the bound value</summary>
        public event EventHandler UpdateBinding;
        #endregion

        #region Constructors
        public MyComboBox()
        {
        }
        #endregion

        #region Methods
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SatmonPageEditor.UserControls.CancelEventArgs lArgs = new SatmonPageEditor.UserControls.CancelEventArgs();
            if (Validating != null)
            {
                Validating(this, lArgs);
            }
            if (lArgs.Cancel)
            {
                MessageBox.Show(lArgs.Reason, "Invalid value", MessageBoxButton.OK, MessageBoxImage.Warning);
                if (UpdateBinding != null)
                {
                    UpdateBinding(this, EventArgs.Empty);
                }
            }
            else if (Validated != null)
            {
                Validated(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
