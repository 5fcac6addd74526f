using System.Drawing;
using System.Windows.Forms;

namespace SatmonPageEditor.PlotPreview
{
    /// <summary>
    /// Dialog the plot preview is shown in. PlotPagePanel.OnPlotPreview adds the panel the page
    /// renderer draws into and shows the form modally.
    /// </summary>
    public class PreviewForm : Form
    {
        #region Constructors

        public PreviewForm()
        {
            Text = "Plot Preview";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(800, 600);
        }

        #endregion //Constructors
    }
}
