using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SatmonPageEditor.Views
{
    /// <summary>
    /// TextBox that checks its value when it loses focus. Validating lets the owner refuse the
    /// value: the reason is shown and the bound model value is put back. An accepted value raises
    /// Validated, where the owner commits it.
    /// </summary>
    public class MyTextBox : TextBox
    {
        #region Events
        /// <summary>raised when focus is lost; set Cancel and Reason to refuse the value</summary>
        public event EventHandler<SatmonPageEditor.UserControls.CancelEventArgs> Validating;
        /// <summary>raised when focus is lost and the value was not refused</summary>
        public event EventHandler Validated;
        #endregion

        #region Constructors
        public MyTextBox()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs before the LostFocus handlers and the binding's LostFocus update, so a refused
        /// value is replaced by the model value before the binding could write it.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            SatmonPageEditor.UserControls.CancelEventArgs lArgs = new SatmonPageEditor.UserControls.CancelEventArgs();
            if (Validating != null)
            {
                Validating(this, lArgs);
            }
            if (lArgs.Cancel)
            {
                MessageBox.Show(lArgs.Reason, "Invalid value", MessageBoxButton.OK, MessageBoxImage.Warning);
                BindingExpression lBinding = GetBindingExpression(TextProperty);
                if (lBinding != null)
                {
                    lBinding.UpdateTarget();
                }
            }
            else if (Validated != null)
            {
                Validated(this, EventArgs.Empty);
            }
            base.OnLostFocus(e);
        }
        #endregion
    }
}
