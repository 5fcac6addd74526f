using System.Windows.Controls;

namespace SatmonPageEditor.Views.PageTree
{
    /// <summary>
    /// The page-tree editor's view: holds the PageTree named pageTree, which PageTreeController
    /// fills with the model's nodes.
    /// </summary>
    public partial class PageTreeUserControl : UserControl
    {
        public PageTreeUserControl()
        {
            InitializeComponent();
        }
    }
}
