/*
 * Holds one shared panel for editing a directory node's text. A caller assigns DirNode and then
 * calls CreateBindings, which links that node's Text property to the dirNodeText box with a rule
 * that rejects empty text. CreateBindings reads the field at call time, so a node assigned later
 * is not linked until CreateBindings runs again.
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
    /// Interaction logic for DirNodeProperties.xaml
    /// </summary>
    public partial class DirNodeProperties : UserControl
    {
        private DirNode mDirNode;
        /// <summary>
        /// Filled on the first read of Instance and never cleared here, so all callers share the
        /// same panel.
        /// </summary>
        private static DirNodeProperties mDirNodeProperties = null;

        public static DirNodeProperties Instance
        {
            get
            {
                if (mDirNodeProperties == null)
                {
                    mDirNodeProperties = new DirNodeProperties();
                }

                return mDirNodeProperties;
            }
        }

        private PageTreeController Controller
        {
            get
            {
                return ViewManager.GetManager().Controller;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get the panel.
        /// </summary>
        private DirNodeProperties()
        {
            InitializeComponent();
        }

        public DirNode DirNode
        {
            get
            {
                return mDirNode;
            }

            set
            {
                mDirNode = value;
            }
        }

        private void dirNodeText_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        public void CreateBindings()
        {
            DataBindingUtils.CreateBinding(mDirNode, DirNode.TextProperty, dirNodeText, TextBox.TextProperty,
                ValidationRuleFactory.GetTextNonemptyValidationRule());
        }
    }
}
