/*
 * Shows and edits the layout properties of one procedure page through a single shared panel.
 * Setting ProcPage binds the page's width, height, title, data source reference and three column
 * widths to the panel's text boxes. When a box loses focus, its handler turns the text into a
 * command and hands it to the controller held by ViewManager to execute, so each edit goes through
 * the controller's command path. ProcPage has to be set before any handler runs, because every
 * handler reads mProcPage.
 */
using System.Windows;
using System.Windows.Controls;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Models;
using SatmonPageEditor.Models.Procedure;
using SatmonPageEditor.Commands.Procedure;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Utils;
using SatmonPageEditor.ValidationRules;
using SatmonPageEditor.Views.Procedure;
using SatmonPageEditor.Controllers;
using Page = SatmonPageEditor.Models.Procedure.Page;

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Interaction logic for ProcPageProperties.xaml
    /// </summary>
    public partial class ProcPageProperties : UserControl
    {
        /// <summary>
        /// Page currently shown; the bindings and every LostFocus handler target it.
        /// </summary>
        private Page mProcPage;
        private static ProcPageProperties mProcPageProperties;

        /// <summary>
        /// Creates the one panel lazily on first access; the constructor is not public, so this
        /// property is the only way to reach the panel from outside.
        /// </summary>
        public static ProcPageProperties Instance
        {
            get
            {
                if (mProcPageProperties == null)
                {
                    mProcPageProperties = new ProcPageProperties();
                }
                return mProcPageProperties;
            }
        }

        ProcPageProperties()
        {
            InitializeComponent();
            // When the configuration turns off writing the data source reference, its label and
            // box are both collapsed so they take no layout space; the binding in ProcPage is
            // still made.
            if (!Config.Instance.ProcWriteDatasourceRef)
            {
                procDatasourceRefLabel.Visibility = Visibility.Collapsed;
                procDatasourceRef.Visibility = Visibility.Collapsed;

            }
        }

        /// <summary>
        /// Looked up on each use rather than stored, so commands go to whichever controller
        /// ViewManager holds at that moment.
        /// </summary>
        ProcController Controller
        {
            get
            {
                return ViewManager.Instance.Controller;
            }
        }

        public Page ProcPage
        {
            set
            {
                mProcPage = value;
                // Width, Height and the three column widths get the greater-than-zero integer
                // rule; title and data source reference are bound without a rule.
                DataBindingUtils.CreateBinding(mProcPage, Page.WidthProperty, procWidth, TextBox.TextProperty, ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());
                DataBindingUtils.CreateBinding(mProcPage, Page.HeightProperty, procHeight, TextBox.TextProperty, ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());
                DataBindingUtils.CreateBinding(mProcPage, Page.TitleProperty, procTitle, TextBox.TextProperty);
                DataBindingUtils.CreateBinding(mProcPage, PageBase.DatasourceRefProperty, procDatasourceRef, TextBox.TextProperty);

                DataBindingUtils.CreateBinding(mProcPage, Page.TextWidthProperty, procTextWidth, TextBox.TextProperty, ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());
                DataBindingUtils.CreateBinding(mProcPage, Page.ValueWidthProperty, procValueWidth, TextBox.TextProperty, ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());
                DataBindingUtils.CreateBinding(mProcPage, Page.ExpectedWidthProperty, procExpectedWidth, TextBox.TextProperty, ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());

            }
            get
            {
                return mProcPage;
            }
        }
        
        private void procWidth_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only text that parses as an int above zero makes a command: "120" sets Width to 120,
            // while "0", "-5", "12.5" or empty text issue nothing and leave the page unchanged.
            int w = 0;
            if (int.TryParse(procWidth.Text, out w))
            {
                if (w > 0)
                {
                    Controller.Command = UpdatePropertyCommandFactory.CreateCommand(mProcPage, "Width", int.Parse(procWidth.Text));
                    Controller.ExecuteCommand();
                }
            }
        }

        private void procHeight_LostFocus(object sender, RoutedEventArgs e)
        {
            int h = 0;
            if (int.TryParse(procHeight.Text, out h))
            {
                if (h > 0)
                {
                    Controller.Command = UpdatePropertyCommandFactory.CreateCommand(mProcPage, "Height", int.Parse(procHeight.Text));
                    Controller.ExecuteCommand();
                }
            }
        }

        private void procTitle_LostFocus(object sender, RoutedEventArgs e)
        {
            // Title goes through its own ChangePageTitleCommand rather than the generic factory
            // used for the other properties.
            Controller.Command = new ChangePageTitleCommand(mProcPage, procTitle.Text);
            Controller.ExecuteCommand();
        }

        private void procDatasourceRef_LostFocus(object sender, RoutedEventArgs e)
        {
            // No check here: any text, including empty text, is sent as the new value.
            Controller.Command = UpdatePropertyCommandFactory.CreateCommand(mProcPage, "DataSourceRef", procDatasourceRef.Text);
            Controller.ExecuteCommand();
        }

        private void procTextWidth_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same rule as the width handler: the text must parse as an int greater than zero,
            // otherwise no command is made.
            int w = 0;
            if (int.TryParse(procTextWidth.Text, out w))
            {
                if (w > 0)
                {
                    Controller.Command = UpdatePropertyCommandFactory.CreateCommand(mProcPage, "TextWidth", int.Parse(procTextWidth.Text));
                    Controller.ExecuteCommand();
                }
            }
        }

        private void procValueWidth_LostFocus(object sender, RoutedEventArgs e)
        {
            // Positive-int check as for TextWidth; the command targets the ValueWidth property.
            int w = 0;
            if (int.TryParse(procValueWidth.Text, out w))
            {
                if (w > 0)
                {
                    Controller.Command = UpdatePropertyCommandFactory.CreateCommand(mProcPage, "ValueWidth", int.Parse(procValueWidth.Text));
                    Controller.ExecuteCommand();
                }
            }
        }

        private void procExpectedWidth_LostFocus(object sender, RoutedEventArgs e)
        {
            // Positive-int check as for TextWidth; the command targets the ExpectedWidth property.
            int w = 0;
            if (int.TryParse(procExpectedWidth.Text, out w))
            {
                if (w > 0)
                {
                    Controller.Command = UpdatePropertyCommandFactory.CreateCommand(mProcPage, "ExpectedWidth", int.Parse(procExpectedWidth.Text));
                    Controller.ExecuteCommand();
                }
            }
        }
    }
}
