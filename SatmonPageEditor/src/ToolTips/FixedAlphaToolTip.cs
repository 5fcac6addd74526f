using System.Windows.Controls;
using SatmonPageEditor.Models.Alphanumeric;
using System.Windows;

namespace SatmonPageEditor.ToolTips
{
    // ToopTip handler for FixedAlpha
    class FixedAlphaToolTip:ToolTip
    {
        #region Variables
        /// <summary>Singleton instance</summary> 
        static FixedAlphaToolTip mFixedAlphaToolTip = null;
        #endregion

        #region Attributes
        /// <summary>Returns the single instance of this class</summary>
        public static FixedAlphaToolTip Instance
        {
            get
            {
                if (mFixedAlphaToolTip == null)
                {
                    mFixedAlphaToolTip = new FixedAlphaToolTip();
                }
                return mFixedAlphaToolTip;
            }
        }
        #endregion

        /// <summary>Constructor.</summary>
        private FixedAlphaToolTip()
        {
        }

        /// <summary>Handler to attach to tooltip event for FixedAlpha</summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event args</param>
        public void OnToolTipOpening(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
            {
                // Unlike the output tooltip, a tag that is not a FixedAlpha throws here, since the
                // access is not guarded.
                FixedAlpha fixedAlpha = fe.Tag as FixedAlpha;
                TextBlock block = new TextBlock();
                block.Text = fixedAlpha.Text;
                Content = block;
            }
        }
    }
}
