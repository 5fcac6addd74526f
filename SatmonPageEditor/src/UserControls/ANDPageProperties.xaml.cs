/*
 * Hosts a single shared panel for editing an alphanumeric page's columns, rows, title, datasource
 * reference and background colour. Assigning ANDPage binds the panel's fields to that page. Edits
 * are committed when a text box loses focus, or when a colour is picked, by building a command
 * against the current page and running it through the controller that ViewManager supplies.
 * Handlers act on whichever page was assigned last, so ANDPage should be set before the user edits
 * anything.
 */
using SatmonPageEditor.Commands;
using SatmonPageEditor.Commands.Alphanumeric;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Utils;
using SatmonPageEditor.ValidationRules;
using SatmonPageEditor.Views.Alphanumeric;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Button = System.Windows.Controls.Button;
using Page = SatmonPageEditor.Models.Alphanumeric.Page;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;


namespace SatmonPageEditor.UserControls
{
    public partial class ANDPageProperties : UserControl
    {
        #region member variables

        /// <summary>
        /// The page every handler builds its commands against; it is null until ANDPage is
        /// assigned.
        /// </summary>
        private Page mANDPage = null;
        /// <summary>
        /// The one shared instance, created on first access to Instance.
        /// </summary>
        private static ANDPageProperties mPageProperties = null;
        
        #endregion


        #region Constructor

        /// <summary>
        /// The constructor is private, so the panel can only be obtained through Instance; when the
        /// config flag is off, the datasource label and box are collapsed and take no layout space.
        /// </summary>
        private ANDPageProperties()
        {
            InitializeComponent();
            if (!Config.Instance.ANDWriteDatasourceRef)
            {
                andDatasourceRefLabel.Visibility = System.Windows.Visibility.Collapsed;
                andDatasourceRef.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #endregion


        #region Controller, CanvasManager

        /// <summary>
        /// Read from ViewManager on each access rather than cached, so handlers always use the
        /// controller it currently holds.
        /// </summary>
        private ANDController Controller
        {
            get
            {
                return ViewManager.Instance.Controller;
            }
        }

        private CanvasManager CanvasManager
        {
            get
            {
                return ViewManager.Instance.CanvasManager;
            }
        }

        #endregion


        #region Singleton

        public static ANDPageProperties Instance
        {
            get 
            {
                if (mPageProperties == null)
                {
                    mPageProperties = new ANDPageProperties();
                }
                return mPageProperties; 
            }
        }

        #endregion

        
        public Page ANDPage
        {
            get { return mANDPage; }
            set 
            {
                // Each assignment rebinds all five fields to the new page; columns and rows get a
                // rule for integers greater than zero, and the colour string is converted into
                // button content.
                mANDPage = value;
                
                DataBindingUtils.CreateBinding(mANDPage, Page.ColsProperty, 
                    andPageCols, TextBox.TextProperty, 
                    ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());
                DataBindingUtils.CreateBinding(mANDPage, Page.RowsProperty, 
                    andPageRows, TextBox.TextProperty,
                    ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());
                DataBindingUtils.CreateBinding(mANDPage, Page.TitleProperty, 
                    andTitle, TextBox.TextProperty);
                DataBindingUtils.CreateBinding(mANDPage, Page.DatasourceRefProperty, 
                    andDatasourceRef, TextBox.TextProperty);
                DataBindingUtils.CreateBinding(mANDPage, Page.BackColorProperty, 
                    andBackColor, Button.ContentProperty, 
                    ConverterFactory.GetColorStringToColorButtonConverter());
            }
        }
        
        private void andPageCols_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            int cols;
            // For example, "12" gives 12 and a command is issued, while "0", "-3" or "abc" fail
            // the check and nothing is executed; the second parse cannot fail once TryParse has
            // succeeded.
            bool success = int.TryParse(andPageCols.Text, out cols);
            if (success && (cols > 0))
            {
                Controller.Command = new ChangePageColsCommand(CanvasManager, mANDPage, int.Parse(andPageCols.Text));
                Controller.ExecuteCommand();
            }
        }

        private void andPageRows_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            int rows;
            // Same rule as for columns: only a positive integer produces a command.
            bool success = int.TryParse(andPageRows.Text, out rows);
            if (success && (rows > 0))
            {
                Controller.Command = new ChangePageRowsCommand(CanvasManager, mANDPage, int.Parse(andPageRows.Text));
                Controller.ExecuteCommand();
            }
        }

        private void andBackColor_Click(object sender, RoutedEventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();

            CustomColors customColors = CustomColors.Instance;
            // The dialog is seeded with the stored custom colours, and they are written back only
            // on OK; Cancel leaves both them and the page unchanged.
            colorDialog.CustomColors = customColors.Colors;
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                customColors.Colors = colorDialog.CustomColors;
                Color color = colorDialog.Color;

                // The colour is stored on the page as a string through a generic property-update
                // command keyed by the property name.
                Controller.Command =
                    UpdatePropertyCommandFactory.CreateCommand<string>(mANDPage, "BackColor", ColorUtils.ColorToString(color));
                Controller.ExecuteCommand();
            }
        }

        private void andTitle_LostFocus(object sender, RoutedEventArgs e)
        {
            // The title is committed on every focus loss, even if unchanged, with no validation.
            Controller.Command = new ChangePageTitleCommand(mANDPage, andTitle.Text);
            Controller.ExecuteCommand();
        }

        private void andDatasourceRef_LostFocus(object sender, RoutedEventArgs e)
        {
            Controller.Command = UpdatePropertyCommandFactory.CreateCommand<string>(mANDPage, "DataSourceRef", andDatasourceRef.Text);
            Controller.ExecuteCommand();
        }        
    } // ANDPageProperties
}
