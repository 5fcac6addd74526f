/*
 * Holds one shared panel for editing a page node. A caller assigns PageNode and then calls
 * CreateBindings, which links the node's Text, Icon and Hotlink values to the pageNodeText,
 * pageNodeIcon and pageNodeHotlink boxes. CreateBindings reads the field at call time, so
 * replacing the node leaves the boxes unchanged until CreateBindings is called again.
 */
using SatmonPageEditor.Utils;
using SatmonPageEditor.Models.PageTree;
using System.Windows;
using System.Windows.Controls;
using SatmonPageEditor.Views.PageTree;
using SatmonPageEditor.Controllers;
using System.Windows.Media.Animation;
using SatmonPageEditor.ValidationRules;

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Interaction logic for PageNodeProperties.xaml
    /// </summary>
    public partial class PageNodeProperties : UserControl
    {
        private PageNode mPageNode;
        /// <summary>
        /// Filled on the first read of Instance and never cleared here, so all callers share one
        /// panel and the node last assigned to it.
        /// </summary>
        private static PageNodeProperties mPageNodeProperties = null;

        public static PageNodeProperties Instance
        {
            get
            {
                if (mPageNodeProperties == null)
                {
                    mPageNodeProperties = new PageNodeProperties();
                }

                return mPageNodeProperties;
            }
        }

        private PageTreeController Controller
        {
            get
            {
                return ViewManager.GetManager().Controller;
            }
        }

        private PageNodeProperties()
        {
            InitializeComponent();
        }

        public PageNode PageNode
        {
            get
            {
                return mPageNode;
            }

            set
            {
                // Only stores the node; the boxes keep their old links until CreateBindings runs.
                mPageNode = value;
            }
        }

        private void pageNodeText_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void pageNodeIcon_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void pageNodeHotlink_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        public void CreateBindings()
        {
            // Only the text gets a rule, so an empty text is rejected while an empty icon or
            // hotlink is accepted.
            DataBindingUtils.CreateBinding(mPageNode, PageNode.TextProperty, pageNodeText, TextBox.TextProperty,
                ValidationRuleFactory.GetTextNonemptyValidationRule());

            DataBindingUtils.CreateBinding(mPageNode, NodeBase.IconProperty, pageNodeIcon, TextBox.TextProperty);
            DataBindingUtils.CreateBinding(mPageNode, PageNode.HotlinkProperty, pageNodeHotlink, TextBox.TextProperty);
        }
    }
}
