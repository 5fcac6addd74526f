/*
 * Holds one shared panel for a page tree's width, height and title. Assigning PageTree links the
 * three boxes to that tree at once, and width and height are checked as integers above zero. When
 * a box loses focus, it builds a command from its text and hands it to the controller from
 * ViewManager, which then executes it. Edits therefore go through that controller rather than
 * being written to the tree here.
 */
using SatmonPageEditor.Utils;
using System.Windows;
using System.Windows.Controls;
using SatmonPageEditor.Views.PageTree;
using SatmonPageEditor.Controllers;
using System.Windows.Media.Animation;
using SatmonPageEditor.ValidationRules;
using SatmonPageEditor.Models.PageTree;
using SatmonPageEditor.Commands;

namespace SatmonPageEditor.UserControls
{
    // Inside the namespace, so that it is found before the namespace SatmonPageEditor.PageTree.
    using PageTree = SatmonPageEditor.Models.PageTree.PageTree;

    /// <summary>
    /// Interaction logic for PageTreeProperties.xaml
    /// </summary>
    public partial class PageTreeProperties : UserControl
    {
        private PageTree mPageTree;
        /// <summary>
        /// Filled on the first read of Instance and never cleared here, so all callers share one
        /// panel.
        /// </summary>
        private static PageTreeProperties mPageTreeProperties = null;

        public static PageTreeProperties Instance
        {
            get
            {
                if (mPageTreeProperties == null)
                {
                    mPageTreeProperties = new PageTreeProperties();
                }

                return mPageTreeProperties;
            }
        }

        private PageTreeProperties()
        {
            InitializeComponent();
        }

        private PageTreeController Controller
        {
            get
            {
                // Looked up on every access, so the handlers use whichever controller the manager
                // holds at that moment.
                return ViewManager.GetManager().Controller;
            }
        }

        public PageTree PageTree
        {
            get
            {
                return mPageTree;
            }

            set
            {
                mPageTree = value;
                // Binding happens on every assignment, so a newly assigned tree is linked without
                // a separate call.
                DataBindingUtils.CreateBinding(mPageTree, PageTree.WidthProperty, pageTreeWidth, TextBox.TextProperty,
                    ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());
                DataBindingUtils.CreateBinding(mPageTree, PageTree.HeightProperty, pageTreeHeight, TextBox.TextProperty,
                    ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());
                DataBindingUtils.CreateBinding(mPageTree, PageTree.TitleProperty, pageTreeTitle, TextBox.TextProperty);
            }
        }

        private void pageTreeWidth_LostFocus(object sender, RoutedEventArgs e)
        {
            int width = 0;
            // Text that is not an integer, does not fit in an int, or is zero or negative issues
            // no command: "0" or "abc" does nothing, while "800" sends a command setting Width to
            // 800.
            if (int.TryParse(pageTreeWidth.Text, out width) 
                && width > 0)
            {
                Controller.Command = UpdatePropertyCommandFactory.CreateCommand<int>(mPageTree, nameof(PageTree.Width), int.Parse(pageTreeWidth.Text));
                Controller.ExecuteCommand();
            }
        }

        private void pageTreeHeight_LostFocus(object sender, RoutedEventArgs e)
        {
            int height = 0;

            if (int.TryParse(pageTreeHeight.Text, out height) 
                && height > 0)
            {
                Controller.Command = UpdatePropertyCommandFactory.CreateCommand<int>(mPageTree, nameof(PageTree.Height), int.Parse(pageTreeHeight.Text));
                Controller.ExecuteCommand();
            }
        }

        private void pageTreeTitle_LostFocus(object sender, RoutedEventArgs e)
        {
            // Unlike width and height, the title is not checked, so any text, empty included,
            // becomes a ChangePageTitleCommand each time the box loses focus.
            Controller.Command = new ChangePageTitleCommand(mPageTree, pageTreeTitle.Text);
            Controller.ExecuteCommand();
        }
    }
}
