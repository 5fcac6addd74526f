/*
 * Supplies tooltip text for output alphanumeric fields. When a tooltip opens, the handler takes
 * the OutputAlpha model from the sender's Tag, asks the main window's database for the display
 * mnemonic of its parameter name and shows it in a new TextBlock. One lazily created instance is
 * shared, so its Content is replaced on every opening.
 */
using System;
using SatmonPageEditor.Models.Alphanumeric;
using System.Windows.Controls;
using System.Windows;

namespace SatmonPageEditor.ToolTips
{
    // OutputAlpha Tooltip Handler
    class OutputAlphaToolTip:ToolTip
    {
        #region Variables
        /// <summary>Singleton instance</summary> 
        static OutputAlphaToolTip mOutputAlphaToolTip = null;
        #endregion

        #region Attributes

        /// <summary>Returns the main window</summary>
        public MainWindow MainWindow
        {
            get { return (MainWindow)Application.Current.MainWindow; }
        }

        /// <summary>Returns the single instance of this class</summary>
        public static OutputAlphaToolTip Instance
        {
            get
            {
                // Created on first access and reused afterwards; nothing resets the field, so the
                // same tooltip serves every output field.
                if (mOutputAlphaToolTip == null)
                {
                    mOutputAlphaToolTip = new OutputAlphaToolTip();
                }
                return mOutputAlphaToolTip;
            }
        }
        #endregion

        /// <summary>Constructor.</summary>
        private OutputAlphaToolTip()
        {
        }

        /// <summary>Handler to attach to tooltip event for OutputAlpha</summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event args</param>
        public void OnToolTipOpening(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
            {
                OutputAlpha oa = fe.Tag as OutputAlpha;
                TextBlock block = new TextBlock();
                try
                {
                    // If the Tag is not an OutputAlpha, oa is null and reading ParamName throws,
                    // so that case also ends in the placeholder text below.
                    block.Text = this.MainWindow.Database.GetDisplayMnemonic(oa.ParamName);
                }
                catch (Exception)
                {
                    block.Text = "<unknown parameter>";
                }
                Content = block;
            }
        }
    }
}
